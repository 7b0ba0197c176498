using System.Collections.Generic;
using System.Linq;
using ECS;
using Fibers;
using Newtonsoft.Json.Linq;
using Synetro;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    /// A save whose player has completed the first levels, 100 points each, and seen the daily quests' welcome. Levels 15 and 16
    /// (indices 14 and 15, level dots 13 and 14 past the gate dot) have tutorials, on level 3's board: RRRB / RGGY / BYBY / GBGR.
    internal static string Save(int levelsCompleted, string items = "")
    {
        return BootTests.SaveWith("{ \"Synetro.InventoryManager.PersistableState\": { \"items\": { \"Life\": 5" + items + " } }, " +
            "\"DailyQuestManager.PersistableState\": { \"welcomeShown\": true }, \"LevelDatabase.PersistableState\": { \"completedPoints\": { \"Main\": [" +
            string.Join(",", Enumerable.Repeat(100, levelsCompleted)) + "] } } }");
    }

    [Fact]
    public void TutorialStepsShowInTurnWaitingForTheirDismissOrMoveAndAShowOnceTutorialDoesNotComeBack()
    {
        const string tap = "[text] Tap a group of two or more pieces of one colour to clear it.", move = "[text] Tap the red group!",
            booster = "[text] A booster helps: tap it, then the bottom row.";
        var save = Save(14);
        // Level 15's steps: tap to continue, a move on the red group, the clear-row booster on the bottom row.
        string[] start = { "tap LevelDot Clicked 13", "tap LevelStartView PlayClicked", "wait 2", "tap Tile Clicked 5" };
        var trace = BootTests.Host(save, start);
        Assert.True(BootTests.IndexOf(trace, "[view] TutorialView shown") < BootTests.IndexOf(trace, tap));
        Assert.DoesNotContain(move, trace);
        trace = BootTests.Host(save, start.Concat(new[] { "tap TutorialView Dismiss", "tap Tile Clicked 5" }).ToArray());
        BootTests.IndexOf(trace, move);
        Assert.DoesNotContain(booster, trace);

        trace = BootTests.Host(save, start.Concat(new[] { "tap TutorialView Dismiss", "tap Tile Clicked 5", "tap Tile Clicked 0", "tap BoosterButton Clicked 0",
            "tap Tile Clicked 0", "tap Tile Clicked 12", "tap BoosterButton Clicked 0", "tap BuyShopItemView CloseClicked", "tap Tile Clicked 8", "wait 2",
            "tap LevelCompletedView ContinueClicked", "wait 2",
            "tap LevelStartView CloseClicked", "tap LevelDot Clicked 13", "tap LevelStartView PlayClicked", "wait 2" }).ToArray());
        Assert.True(BootTests.IndexOf(trace, move) < BootTests.IndexOf(trace, booster) && BootTests.IndexOf(trace, booster) < BootTests.IndexOf(trace, "[view] AftermathView shown"));
        Assert.Single(trace, l => l == "[view] TutorialView shown");
        Assert.Equal(2, trace.Count(l => l == "[view] GameView shown"));
        // The step's booster was free for its one use; with none held, the next goes to the shop.
        Assert.Single(trace, l => l == "[view] BuyShopItemView shown");
        var settings = BootTests.Settings(save);
        Assert.Equal(new JArray("Level 15"), settings["GameStatsManager.PersistableState"]["tutorialsSeen"]);
        // 40 for the red group, 40 for the bottom row (the booster was free), 30 for GGG, 40 for the 2 moves left.
        Assert.Equal(150, (int)settings["LevelDatabase.PersistableState"]["completedPoints"]["Main"][14]);
    }

    [Fact]
    public void AStepTutorialTakesOnlyItsActiveCellsClosesItsTapToContinueOnTheDismissAreaAndEndsWithTheBoardFree()
    {
        var save = Save(15, ", \"BoosterClearHorizontal\": 1");
        // Level 16's steps: tap to continue, a tap on the red group, the clear-single booster on the red piece at the bottom right.
        string[] start = { "tap LevelDot Clicked 14", "tap LevelStartView PlayClicked", "wait 2", "tap Tile Clicked 5", "tap TutorialStepView Dismiss", "tap Tile Clicked 5" };
        var trace = BootTests.Host(save, start);
        Assert.True(BootTests.IndexOf(trace, "[view] TutorialStepView closed (0)") < BootTests.IndexOf(trace, "[text] Tap the red group!"));
        Assert.Single(trace, l => l == "[view] TutorialStepView closed (0)");

        trace = BootTests.Host(save, start.Concat(new[] { "tap Tile Clicked 0", "tap BoosterButton Clicked 0", "tap BoosterButton Clicked 2", "tap Tile Clicked 0", "tap Tile Clicked 15",
            "tap Tile Clicked 4", "tap Tile Clicked 6", "wait 2", "tap LevelCompletedView ContinueClicked" }).ToArray());
        Assert.True(BootTests.IndexOf(trace, "[text] Now tap the tile you want to clear!") < BootTests.IndexOf(trace, "[view] AftermathView shown"));
        Assert.Equal(3, trace.Count(l => l == "[view] TutorialStepView closed (0)"));
        // 40 for the red group, 10 for the red piece, then free play: 30 for GGG and 40 for four blues, and 20 for the move left.
        Assert.Equal(140, (int)BootTests.Settings(save)["LevelDatabase.PersistableState"]["completedPoints"]["Main"][15]);
        // The overlay let through only the step's booster: the clear-row one held was refused.
        Assert.Equal(1, (int)BootTests.Settings(save)["Synetro.InventoryManager.PersistableState"]["items"]["BoosterClearHorizontal"]);
    }

    [Fact]
    public void AMessageWhoseDismissShowsTheNextIsDismissedOnceAndLeavesTheNextUp()
    {
        UIViewManager.CreateInstance(null);
        var view = UIViewManager.Instance.ShowView<TutorialView>().View;
        var dismissed = new List<string>();
        var next = new TutorialView.TutorialStepParameters { SpeechParameters = new TutorialSpeech.SpeechParameters(), MessageDismissedCallback = () => dismissed.Add("next") };
        view.ShowMessage(new TutorialView.TutorialStepParameters { SpeechParameters = new TutorialSpeech.SpeechParameters(),
            MessageDismissedCallback = () => { dismissed.Add("first"); if (dismissed.Count == 1) view.ShowMessage(next); } });
        view.Dismiss();
        Assert.Equal(new[] { "first" }, dismissed);
        view.Dismiss();
        Assert.Equal(new[] { "first", "next" }, dismissed);
    }

    [Fact]
    public void AStepsActiveCellsAreCutOutOfTheShownOverlayAndTheirTapClearsIt()
    {
        Application.persistentDataPath = BootTests.NewSaveFolder();
        UserSettingsManager.CreateInstance(1, null, m => { });
        UIViewManager.CreateInstance(null);
        var simulation = new LevelSimulation(new Level { board = { "RRRB", "RGGY" } });
        var cells = new List<Point> { new Point(0, 1), new Point(1, 1), new Point(2, 1), new Point(0, 0) };
        var tutorial = new CCBTutorial { steps = { new CCBTutorialStep { dismissType = CCBTutorialStep.DismissType.TapCluster, activeCells = cells } } };
        var runner = new CCBTutorialRunner();
        runner.Initialize(tutorial, simulation, new CollectGoalCreator(), null, null, null);
        runner.Step();
        var overlay = GameMaskOverlay.Instance;

        Assert.True(overlay.IsEnabled);
        Assert.Equal(cells.Select(simulation.WorldPositionFromLocation), overlay.Cutouts.Select(c => c.WorldPosition));
        Assert.Null(simulation.World.GetSystem<ClickSystem>().Click(new Point(3, 1)));
        Assert.NotNull(simulation.World.GetSystem<ClickSystem>().Click(new Point(0, 0)));
        runner.Step();
        Assert.False(overlay.IsEnabled);
        while (runner.Step()) { }
        Assert.Empty(overlay.Cutouts);
        Assert.Null(simulation.World.GetSystem<ClickSystem>().Predicate);
    }
}
