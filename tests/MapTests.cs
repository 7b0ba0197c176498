/*
 * Startup popups, map taps and the back button are checked through the host process. The map's
 * parts are checked in-process: dots, avatar, crates, the progression enabler, the power-up doodad
 * and the cross-promotion button. The Map helper seeds a save, creates the managers and spawns the
 * Main map into a MainMapView that is never shown. Tests then initialise the parts they need and
 * step frames or fibers by hand.
 */
using System.Linq;
using Fibers;
using Synetro;
using UnityEngine;
using VelviNia.Foundation;
using Xunit;

public class MapTests
{
    /// A save folder whose player has the lives and the best points of the levels completed so far.
    private static string Save(int lives, params int[] points)
    {
        // Lives and completed points go into a save through the shared item builder.
        return SaveWithItems("\"Life\": " + lives, points);
    }

    /// A save folder whose player has the items given (JSON members) and the best points of the levels completed so far.
    internal static string SaveWithItems(string items, params int[] points)
    {
        // `items` is pasted in as raw JSON members and the points are comma-joined, so no points
        // gives an empty completed list.
        return BootTests.SaveWith("{ \"Synetro.InventoryManager.PersistableState\": { \"items\": { " + items +
            " } }, \"LevelDatabase.PersistableState\": { \"completedPoints\": { \"Main\": [" + string.Join(",", points) + "] } } }");
    }

    /// The main map's view, built in this process and not shown, with the map spawned for a player with these points.
    private static MainMapView Map(params int[] points)
    {
        // Each call points the persistent data path at a fresh save with five lives, then creates
        // user settings, views, events and progression in that order before the map is spawned.
        Application.persistentDataPath = Save(5, points);
        UserSettingsManager.CreateInstance(0, null, null);
        UIViewManager.CreateInstance(null);
        GameEventManager.CreateInstance();
        MainProgressionManager.CreateInstance(null, null, new ManagerRepository().Register(new LevelDatabaseCollection(null, null)));
        var view = Prefabs.Create<MainMapView>();
        view.mapStreamer.Initialize((MapIdentifier)"Main", new MapStreamerCollection(null, null), view, null);
        return view;
    }

    private static MapAvatarController Avatars(MainMapView view)
    {
        // The avatar controller asks progression for the farthest unlocked level index to know
        // where the player stands.
        view.MapAvatarController.Initialize(new MapAvatarControllerDataRetriever(view.mapStreamer, MainProgressionManager.Instance.GetFarthestUnlockedLevelIndex, true));
        return view.MapAvatarController;
    }

    private static T Spawned<T>(MainMapView view)
    {
        var map = view.mapStreamer.transform;
        // Returns the component from the first direct child of the map streamer that has one;
        // First throws if none does.
        return Enumerable.Range(0, map.childCount).Select(i => map.GetChild(i).GetComponent<T>()).First(c => c != null);
    }

    private static Transform Child(Transform parent, string name)
    {
        // First direct child with the given name; throws if there is none.
        return Enumerable.Range(0, parent.childCount).Select(parent.GetChild).First(c => c.name == name);
    }

    [Fact]
    public void StartupRunsItsPopupsToTheEndThenMapTapsOpenLevels()
    {
        var save = Save(5, 150, 150, 150, 150);
        // With four levels completed, dot 4 is tapped once before and once after the daily-quest
        // welcome popup is dismissed.
        var trace = BootTests.Host(save, "tap LevelDot Clicked 4", "tap DailyQuestWelcomeView DismissClicked", "tap LevelDot Clicked 4");

        int buttons = BootTests.IndexOf(trace, "[view] MainMapButtonsView shown");
        int welcome = BootTests.IndexOf(trace, "[view] DailyQuestWelcomeView closed (0)");
        Assert.True(BootTests.IndexOf(trace, "[view] MainMapView shown") < buttons && buttons < welcome);
        // Exactly one level flow starts, and it starts right after the welcome popup closes.
        Assert.Equal(welcome + 1, BootTests.IndexOf(trace, "[flow] NormalLevelFlow started"));
        Assert.Single(trace, l => l == "[flow] NormalLevelFlow started");
        // The welcome popup is saved as shown, so a second run does not open it.
        Assert.DoesNotContain("[view] DailyQuestWelcomeView shown", BootTests.Host(save));
    }

    [Fact]
    public void ALockedDotOpensNothingAndWithoutLivesAnUnlockedOneOpensNoMoreLives()
    {
        // With no lives and three levels done, dot 4 is still locked and opens nothing; dot 3 is
        // unlocked and shows the no-lives view once.
        var trace = BootTests.Host(Save(0, 150, 150, 150), "tap LevelDot Clicked 4", "tap LevelDot Clicked 3");

        Assert.Single(trace, l => l == "[view] NoMoreLivesView shown");
        Assert.DoesNotContain("[flow] NormalLevelFlow started", trace);
    }

    [Fact]
    public void BackAsksToQuitAndQuitEndsTheGame()
    {
        // The first quit prompt is declined with ButtonB, the second accepted with ButtonA, and
        // the final dot tap must produce nothing.
        var trace = BootTests.Host(Save(5, 150), "back", "tap MessageBoxView ButtonBClicked", "back", "tap MessageBoxView ButtonAClicked", "tap LevelDot Clicked 0");

        Assert.Equal(2, trace.Count(l => l.StartsWith("[text] Quit Game")));
        // After the declined prompt the game keeps tracing, while the accepted prompt's close is
        // the last non-empty line.
        Assert.True(BootTests.IndexOf(trace, "[view] MessageBoxView closed (ButtonB)") < trace.Length - 3);
        Assert.Equal("[view] MessageBoxView closed (ButtonA)", trace.Last(l => l != ""));
    }

    [Fact]
    public void CompletedDotsShowTheirStarsAndTheAvatarStandsOnTheFarthestUnlockedLevel()
    {
        // Points 200 and 100 give three stars and one star, and the unplayed third dot none.
        // Focusing on level 2 moves that dot to the origin, where the avatar also stands as the
        // farthest unlocked level.
        var view = Map(200, 100);
        var avatars = Avatars(view);
        avatars.UpdatePlayerAvatar();
        view.mapStreamer.FocusCameraOnLevel(2);

        Assert.Equal(new[] { 3, 1, 0 }, view.mapStreamer.Dots.Take(3).Select(d => ((LevelDot)d).stars.stars.Count(s => s.activeSelf)));
        Assert.Equal(Vector3.zero, view.mapStreamer.Dots[2].transform.position);
        Assert.Equal(Vector3.zero, avatars.playerAvatar.transform.position);
    }

    [Fact]
    public void TheAvatarWalksToTheNewLevelAlongTheMoveCurveInItsTime()
    {
        var view = Map(150);
        var avatars = Avatars(view);
        avatars.UpdatePlayerAvatar(0);
        // The walk from level 0 to 1 is stepped manually: after 31 steps the avatar is halfway up,
        // at y 75.
        var walk = new Fiber(avatars.MovePlayerAvatar(0, 1), FiberBucket.Manual);
        int frames = 31;
        for (int i = 0; i < frames; i++) walk.Step();
        Assert.Equal(75, avatars.playerAvatar.transform.localPosition.y, 0.01);
        while (walk.Step()) frames++;

        // 61 counts the first 31 steps plus each later step that returned true, and the walk ends
        // on level 1's dot at (90, 150).
        Assert.Equal(61, frames);
        Assert.Equal(new Vector3(90, 150), avatars.playerAvatar.transform.localPosition);
    }

    [Fact]
    public void ACrateStandsOnEachCrateLevelBeyondTheProgressAndNoneOnPassedOnes()
    {
        var view = Map(150, 150, 150, 150);
        // The crate manager is created only when none exists yet.
        if (MapCrateManager.Instance == null) MapCrateManager.CreateInstance();
        view.MapCrateController.Initialize(view);
        view.MapCrateController.RefreshMapCrates(false);
        // With four levels done, the crate on level 4 is passed and hides its spine, while level
        // 6's crate still shows it.
        var passed = Child(view.ScrollPanel.ScrollRoot, "MapCrateLevel4");
        var ahead = Child(view.ScrollPanel.ScrollRoot, "MapCrateLevel6");

        Assert.False(Child(passed, "spine").gameObject.activeSelf);
        Assert.True(Child(ahead, "spine").gameObject.activeSelf);
        Assert.Equal(new Vector3(90, 750, -45), ahead.localPosition);
    }

    [Fact]
    public void TheEnablerAndTheDoodadFollowTheProgressTheyName()
    {
        // With three levels done, the enabler is hidden and the doodad shows its question-mark
        // slab with the requirement 9. After one frame, a click opens its speech bubble.
        var below = Map(150, 150, 150);
        Engine.RunFrame();
        var doodad = Spawned<MapPowerUpDoodad>(below);
        Assert.False(Spawned<MapProgressionEnabler>(below).component.gameObject.activeSelf);
        Assert.True(doodad.questionMarkSlab.gameObject.activeSelf);
        Assert.Equal("9", doodad.levelRequirementLabel.text);
        UIButton.Send(doodad, "OnClicked");
        Engine.RunFrame();
        Assert.True(doodad.speechBubble.gameObject.activeSelf);

        // With nine levels done and the tournament feature flag set, the enabler becomes active
        // and the slab is hidden.
        var past = Map(Enumerable.Repeat(150, 9).ToArray());
        UserSettingsManager.Get<SynetroPlayerPrefs.PlayerPrefsState>().bools["MapUnlockedFeatureTournament"] = true;
        Engine.RunFrame();
        Assert.True(Spawned<MapProgressionEnabler>(past).component.gameObject.activeSelf);
        Assert.False(Spawned<MapPowerUpDoodad>(past).questionMarkSlab.gameObject.activeSelf);
    }

    [Fact]
    public void ACrossPromotionButtonTapReachesTheCallbackOnlyAfterInit()
    {
        var button = new GameObject().AddComponent<CrossPromotionButton>();
        GameObject tapped = null;
        // A tap before Init must not reach any callback; after Init the callback receives the
        // button's own GameObject.
        button.OnClick();
        Assert.Null(tapped);
        button.Init(go => tapped = go);
        button.OnClick();

        Assert.Same(button.gameObject, tapped);
    }
}
