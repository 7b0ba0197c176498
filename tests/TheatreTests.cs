using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Fibers;
using Synetro;
using UnityEngine;
using Xunit;

public class TheatreTests
{
    /// Level 3's board, top row first: RRRB / RGGY / BYBY / GBGR; the taps clear 2 and 4 pieces, then the clear-row booster
    /// the bottom row's 4, and 100 points win.
    [Fact]
    public void TheCharactersIdleReactToEveryMoveAndBoosterAndLoopTheirAftermathOnAWin()
    {
        var trace = BootTests.Host(TutorialTests.Save(2, ", \"BoosterClearHorizontal\": 1"), "tap LevelDot Clicked 2", "tap LevelStartView PlayClicked", "wait 2",
            "tap Tile Clicked 7", "tap Tile Clicked 0", "tap BoosterButton Clicked 0", "tap Tile Clicked 12", "tap LevelCompletedView ContinueClicked");

        int menu = BootTests.IndexOf(trace, "[view] GameMenu shown");
        Assert.Equal(new[] { "[anim] JonTheatreActor idle", "[anim] ValvavanTheatreActor idle" }, trace.Skip(menu + 1).Take(2));
        Assert.Equal(2, trace.Count(l => l == "[anim] JonTheatreActor order"));
        Assert.Equal(2, trace.Count(l => l == "[anim] ValvavanTheatreActor order"));
        int booster = BootTests.IndexOf(trace, "[anim] JonTheatreActor clearRow");
        Assert.Equal("[anim] ValvavanTheatreActor clearRow", trace[booster + 1]);
        int aftermath = BootTests.IndexOf(trace, "[anim] JonTheatreActor aftermath");
        Assert.True(System.Array.LastIndexOf(trace, "[anim] JonTheatreActor order") < booster && booster < aftermath);
        Assert.Equal("[anim] ValvavanTheatreActor aftermath", trace[aftermath + 1]);
        Assert.True(aftermath < BootTests.IndexOf(trace, "[view] AftermathView shown"));
        // The aftermath holds the stage until the level's views close.
        Assert.DoesNotContain(trace.Skip(aftermath + 2).TakeWhile(l => l != "[view] GameView closed (null)"), l => l.StartsWith("[anim]"));
        Assert.DoesNotContain(trace, l => l.StartsWith("Exception"));
    }

    /// Boss levels 17 to 22 have level 3's board, five moves and a boss acting every second turn. The first two taps
    /// clear 2 and 4 pieces; the boss acts; the last taps win on the board the boss left: Bark's top row is now R G B Y,
    /// so tile 1's green joins the three below; Nermal's bottom row fell, bringing five greens together at tile 10;
    /// Squeak's trap on the top row refuses tile 1, which would otherwise make a move. The gate's dot (level 13) is no level dot.
    [Theory]
    [InlineData(16, "BossArleneController", "[anim] OvenController close", 140, "tap Tile Clicked 5")]
    [InlineData(17, "BossBarkController", "[anim] BossBarkController action", 140, "tap Tile Clicked 1")]
    [InlineData(18, "BossLizController", null, 140, "tap Tile Clicked 5")]
    [InlineData(19, "BossMomController", "[anim] BossMomController action", 140, "tap Tile Clicked 5")]
    [InlineData(20, "BossNermalController", "[anim] BossNermalController action", 150, "tap Tile Clicked 10")]
    [InlineData(21, "BossSqueakController", "[anim] BossSqueakController action", 140, "tap Tile Clicked 1", "tap Tile Clicked 5")]
    public void EachBossActsThroughItsSceneWhenItsCounterRunsOutAndBeatingItWinsTheLevel(int level, string boss, string act, int points, params string[] win)
    {
        var save = TutorialTests.Save(level);
        var trace = BootTests.Host(save, new[] { "tap LevelDot Clicked " + (level - 1), "tap LevelStartView PlayClicked",
            "wait 2", "tap Tile Clicked 7", "tap Tile Clicked 0" }.Concat(win).Append("tap LevelCompletedView ContinueClicked").ToArray());

        BootTests.IndexOf(trace, "[anim] " + boss + " idle");
        var hits = Enumerable.Range(0, trace.Length).Where(i => trace[i] == "[anim] " + boss + " hit").ToList();
        Assert.Equal(3, hits.Count);
        if (act != null)
        {
            Assert.Single(trace, act);
            Assert.InRange(BootTests.IndexOf(trace, act), hits[0], hits[1]);
        }
        Assert.True(hits[2] < BootTests.IndexOf(trace, "[view] LevelCompletedView shown"));
        Assert.DoesNotContain(trace, l => l.StartsWith("Exception"));
        var completed = BootTests.Settings(save)["LevelDatabase.PersistableState"]["completedPoints"]["Main"];
        Assert.Equal(points, (int)completed[level]);
    }

    private class Boss : BossLogic
    {
        public readonly List<string> Log = new List<string>();

        protected override IEnumerator Act(GameLogic game)
        {
            Log.Add("act");
            yield break;
        }
    }

    private static void Run(IEnumerator routine)
    {
        var fiber = new Fiber(routine, FiberBucket.Manual);
        while (fiber.Step()) { }
    }

    [Fact]
    public void ABossActsWhenItsCounterRunsOutThenCountsAgainAndNeverWithoutAFrequency()
    {
        var boss = new Boss { AttackFrequency = 3 };
        boss.TurnChanged = (left, frequency) => boss.Log.Add(left + "/" + frequency);
        for (int turn = 0; turn < 6; turn++) Run(boss.Turn(null));
        Assert.Equal(new[] { "2/3", "1/3", "act", "3/3", "2/3", "1/3", "act", "3/3" }, boss.Log);

        var idle = new Boss();
        idle.TurnChanged = (left, frequency) => idle.Log.Add(left + "/" + frequency);
        Run(idle.Turn(null));
        Assert.Empty(idle.Log);
    }

    private static GameLogic Game(int levelIndex)
    {
        Application.persistentDataPath = BootTests.NewSaveFolder();
        UserSettingsManager.CreateInstance(1, null, m => { });
        var database = new LevelDatabaseCollection(null, null).GetLevelDatabase<MainLevelDatabase>((MapIdentifier)"Main");
        var session = new LevelSession(database.GetLevel(levelIndex), "normal", new List<LevelFlowBase.SelectedBooster>());
        session.Initialize();
        return new GameLogic(session, new GameObject("Board").transform, new GameObject("Piece", typeof(NormalPiece)).GetComponent<NormalPiece>());
    }

    [Fact]
    public void TheCounterShowsTheTurnsLeftWhereTheSceneEnablesItAndABeatenBossActsNoMore()
    {
        var game = Game(17);
        var theatre = Prefabs.Create<Theatre>();
        theatre.Build(game);
        var counter = theatre.transform.GetChild(0).GetComponent<UILabel>();
        var progress = new List<float>();
        game.BossRunner.OnBossProgressChanged += progress.Add;
        Assert.Equal("2", counter.text);
        game.Session.AddPoints(60);
        Run(game.BossRunner.RunTurn(game));
        Assert.Equal("1", counter.text);
        game.Session.AddPoints(60);
        game.Session.Complete();
        Run(game.BossRunner.RunTurn(game));
        Assert.Equal("1", counter.text);
        Run(game.BossRunner.RunTurn(game));
        Assert.Equal(new[] { 60f, 100f }, progress);

        // Arlene's scene never shows the counter, though she acts every second turn.
        game = Game(16);
        theatre.Build(game);
        Run(game.BossRunner.RunTurn(game));
        Run(game.BossRunner.RunTurn(game));
        Assert.False(counter.gameObject.activeSelf);

        // Mom's jar plays its first stage when half the way is done. Squeak's scene, once it has left the stage,
        // no longer reacts to its runner.
        var screen = new List<string>();
        Application.LogCallback print = (line, stack, type) => screen.Add(line);
        Application.logMessageReceived += print;
        var squeak = Game(21);
        theatre.Build(squeak);
        game = Game(19);
        theatre.Build(game);
        Engine.RunFrame();
        game.Session.AddPoints(60);
        Run(game.BossRunner.RunTurn(game));
        squeak.Session.AddPoints(60);
        Run(squeak.BossRunner.RunTurn(squeak));
        Application.logMessageReceived -= print;
        Assert.Contains("[anim] LemonadeJarController fill", screen);
        Assert.DoesNotContain(screen, l => l.EndsWith(" match"));
        Object.Destroy(theatre.gameObject);
        Engine.RunFrame();
    }

    private static List<string> Frames(TheatreActor actor, int count)
    {
        var names = new List<string>();
        for (int i = 0; i < count; i++)
        {
            Engine.RunFrame();
            if (names.LastOrDefault() != actor.CurrentAnimationName) names.Add(actor.CurrentAnimationName);
        }
        return names;
    }

    [Fact]
    public void QueuedAnimationsPlayInTurnThenGoBackToIdleUnlessTheLastHoldsAndTheAftermathLoopsOn()
    {
        var arlene = Prefabs.Create<BossArleneController>().GetComponent<BossArleneTheatreActor>();
        arlene.PlayOvenClosesAnimation();
        Assert.Equal(new[] { "ovenCloses", "goToOven" }, new[] { arlene.CurrentAnimationName }.Concat(Frames(arlene, 10)).Distinct());
        arlene.PlayOpenOvenAnimation();
        Assert.Equal(new[] { "openOven", "idle" }, new[] { arlene.CurrentAnimationName }.Concat(Frames(arlene, 10)).Distinct());

        var jon = Prefabs.Create<JonTheatreActor>();
        int loops = 0;
        jon.Spine.AnimationState.Complete += (state, track, loop) => loops = loop;
        jon.PlayAftermath();
        jon.PlayOrderCompleted();
        Assert.Equal(new[] { "aftermath" }, Frames(jon, 10));
        Assert.True(loops > 5);
        // An aftermath that ends unskipped leaves the actors' pace as it was.
        Run(Aftermath.Run(Game(2)));
        Assert.Equal(1f, jon.Spine.timeScale);
        Object.Destroy(arlene.gameObject);
        Object.Destroy(jon.gameObject);
        Engine.RunFrame();
    }
}
