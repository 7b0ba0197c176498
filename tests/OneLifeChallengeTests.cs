/*
 * These tests cover the one-life challenge, a separate three-level map whose progress is saved
 * under its own completed list. Through the host, a win reopens the challenge map with the next
 * level. Leaving unplayed costs nothing, while failing after a move costs a life and clears the
 * challenge's progress. The last test uses OneLifeChallengeManager directly to check which level
 * is next once all three are done.
 */
using System.Linq;
using Synetro;
using UnityEngine;
using VelviNia.Foundation;
using Xunit;

public class OneLifeChallengeTests
{
    /// A returning player who has completed this many of the challenge's three levels (each with level 3's board).
    private static string Save(int completed)
    {
        // Each completed challenge level is saved as 0 points, next to one completed Main level
        // and a welcome already shown so no popup interrupts.
        return BootTests.SaveWith(@"{
  ""Synetro.InventoryManager.PersistableState"": { ""items"": { ""Life"": 5 } },
  ""DailyQuestManager.PersistableState"": { ""welcomeShown"": true },
  ""LevelDatabase.PersistableState"": { ""completedPoints"": { ""Main"": [ 100 ], ""OneLifeChallenge"": [" + string.Join(",", Enumerable.Repeat(0, completed)) + "] } } }");
    }

    private static string[] Host(string save, int dot, params string[] input)
    {
        // Opens the challenge map from the map buttons, taps the given dot, plays from the start
        // view and waits for the board, then sends the extra input.
        return BootTests.Host(save, new[] { "tap MainMapButtonsView ButtonOneLifeChallengeClicked", "tap LevelDot Clicked " + dot, "tap LevelStartView PlayClicked", "wait 2" }.Concat(input).ToArray());
    }

    [Fact]
    public void WinningAChallengeLevelReopensTheMapWithTheNextLevelToPlay()
    {
        var save = Save(0);
        // After winning level 0, dots 0 and 2 are tapped before dot 1, the next level.
        var trace = Host(save, 0, "tap Tile Clicked 7", "tap Tile Clicked 0", "tap Tile Clicked 2", "wait 3", "tap LevelDot Clicked 0", "tap LevelDot Clicked 2", "tap LevelDot Clicked 1");

        int map = System.Array.LastIndexOf(trace, "[view] OneLifeChallengeMapView shown");
        Assert.True(BootTests.IndexOf(trace, "[view] GameView closed (null)") < map);
        Assert.DoesNotContain("[view] LevelCompletedView shown", trace);
        // Only the next level's dot starts a level.
        Assert.Equal(new[] { "[flow] OneLifeChallengeLevelFlow started", "[view] LevelStartView shown" }, trace.Skip(map + 1).Take(2));
        Assert.Equal(2, trace.Count(l => l == "[flow] OneLifeChallengeLevelFlow started"));
        var settings = BootTests.Settings(save);
        // One challenge level is saved as completed, and winning costs no life.
        Assert.Single(settings["LevelDatabase.PersistableState"]["completedPoints"]["OneLifeChallenge"]);
        Assert.Equal(5, (int)settings["Synetro.InventoryManager.PersistableState"]["items"]["Life"]);
    }

    [Fact]
    public void FailingAfterAMoveCostsALifeAndRestartsTheChallengeWhileLeavingUnplayedCostsNothing()
    {
        var save = Save(1);
        // Closing the start view ends the flow without showing the board, and the completed level
        // is kept.
        var trace = BootTests.Host(save, "tap MainMapButtonsView ButtonOneLifeChallengeClicked", "tap LevelDot Clicked 1", "tap LevelStartView CloseClicked");
        BootTests.IndexOf(trace, "[flow] OneLifeChallengeLevelFlow ended");
        Assert.DoesNotContain("[view] GameView shown", trace);
        Assert.Single(BootTests.Settings(save)["LevelDatabase.PersistableState"]["completedPoints"]["OneLifeChallenge"]);

        // Four losing moves and a dismissed ad offer, then dot 1 is tapped again on the reopened
        // challenge map.
        trace = Host(save, 1, "tap Tile Clicked 5", "tap Tile Clicked 7", "tap Tile Clicked 10", "tap Tile Clicked 0", "tap ExtraMoveAdView DismissClicked", "wait 3", "tap LevelDot Clicked 1");

        // The challenge map returns straight after the ad offer closes, with no failed view.
        Assert.True(BootTests.IndexOf(trace, "[view] ExtraMoveAdView closed (0)") < System.Array.LastIndexOf(trace, "[view] OneLifeChallengeMapView shown"));
        Assert.DoesNotContain("[view] LevelFailedView shown", trace);
        // The later dot tap starts no new flow. The challenge's completed list is emptied and one
        // life is lost.
        Assert.Single(trace, l => l == "[flow] OneLifeChallengeLevelFlow started");
        var settings = BootTests.Settings(save);
        Assert.Empty(settings["LevelDatabase.PersistableState"]["completedPoints"]["OneLifeChallenge"]);
        Assert.Equal(4, (int)settings["Synetro.InventoryManager.PersistableState"]["items"]["Life"]);
    }

    [Fact]
    public void OnceEveryLevelIsCompletedTheLastStaysTheOneToPlay()
    {
        // With all three levels done, the next level is the last, index 2. Completing it again
        // keeps the count at three.
        Application.persistentDataPath = Save(3);
        UserSettingsManager.CreateInstance(0, null, null);
        new ManagerRepository().Register(new LevelDatabaseCollection(null, null));
        var manager = new OneLifeChallengeManager(null, null);

        Assert.Equal(2, manager.GetNextLevel.Index);
        manager.LevelCompleted(manager.GetNextLevel);
        Assert.Equal(3, manager.GetNextLevel.RootDatabase.CompletedPoints.Count);
    }
}
