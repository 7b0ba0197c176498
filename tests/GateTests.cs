/*
 * A player is placed at the gate, the level after the twelfth, and the gate level is played in the
 * host process. Winning opens the gate and saves its key, while failing leaves it shut and costs a
 * life. The last test builds the managers in-process to check which gate is current and which
 * buttons GateView shows before and after its key is added.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Synetro;
using UnityEngine;
using Xunit;

public class GateTests
{
    /// A player standing at the gate: levels 1 to 12 completed, level 13 is the gate level, with level 3's board.
    private const string AtTheGate = @"{
  ""Synetro.InventoryManager.PersistableState"": { ""items"": { ""Life"": 5 } },
  ""DailyQuestManager.PersistableState"": { ""welcomeShown"": true },
  ""LevelDatabase.PersistableState"": { ""completedPoints"": { ""Main"": [ 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100 ] } }
}";

    /// <summary>
    /// Taps the gate on the map, plays from the gate view and the start view, then waits for the
    /// board.
    /// </summary>
    private static readonly string[] PlayTheGate = { "tap GateDot Clicked 0", "tap GateView PlayClicked", "tap LevelStartView PlayClicked", "wait 2" };

    private static string[] Host(string save, params string[] input)
    {
        // Every run first overwrites settings.json with the at-the-gate save, so a reused folder
        // always starts from the same state.
        File.WriteAllText(Path.Combine(save, "settings.json"), AtTheGate);
        return BootTests.Host(save, PlayTheGate.Concat(input).ToArray());
    }

    [Fact]
    public void BeatingTheGateLevelOpensTheGateAndWalksOnToTheNextLevel()
    {
        var save = BootTests.NewSaveFolder();
        // The three winning moves on the level 3 board, then continue on the gate view and on the
        // gate-unlocked view.
        var trace = Host(save, "tap Tile Clicked 7", "tap Tile Clicked 0", "tap Tile Clicked 2", "wait 3",
            "tap GateView ContinueClicked", "tap GateUnlockedView ContinueClicked", "wait 3");

        // The last map line is the return from the game; the map is also shown at startup.
        int map = System.Array.LastIndexOf(trace, "[view] MainMapView shown");
        Assert.True(BootTests.IndexOf(trace, "[view] GameView closed (null)") < map);
        Assert.DoesNotContain("[view] LevelCompletedView shown", trace);
        // Two lines past the last map-shown line, the gate views open and close in turn, the gate
        // flow gives way to a normal level flow, and the next level's start view opens.
        Assert.Equal(new[] { "[view] GateView shown", "[view] GateView closed (Continue)", "[view] GateUnlockedView shown",
            "[view] GateUnlockedView closed (0)", "[flow] GateLevelFlow ended", "[flow] NormalLevelFlow started", "[view] LevelStartView shown" },
            trace.Skip(map + 2).Take(7));
        var settings = BootTests.Settings(save);
        // The saved key is the gate's index, 12, and the gate level adds a thirteenth completed
        // entry.
        Assert.Equal(new JArray(12), settings["GateManager.PersistableState"]["keys"]);
        Assert.Equal(13, settings["LevelDatabase.PersistableState"]["completedPoints"]["Main"].Count());
    }

    [Fact]
    public void FailingTheGateLevelLeavesTheGateClosedAndTheNextLevelLocked()
    {
        var save = BootTests.NewSaveFolder();
        // Four losing moves; the ad offer is dismissed and the level left. The gate view is
        // closed, then the dot past the gate is tapped, which must start no level.
        var trace = Host(save, "tap Tile Clicked 5", "tap Tile Clicked 7", "tap Tile Clicked 10", "tap Tile Clicked 0",
            "tap ExtraMoveAdView DismissClicked", "tap LevelFailedView ExitClicked", "wait 3", "tap GateView CloseClicked", "tap LevelDot Clicked 12");

        int map = System.Array.LastIndexOf(trace, "[view] MainMapView shown");
        Assert.True(BootTests.IndexOf(trace, "[view] LevelFailedView closed (Exit)") < map);
        // The map offers the closed gate again.
        Assert.True(map < System.Array.LastIndexOf(trace, "[view] GateView shown"));
        Assert.DoesNotContain("[flow] NormalLevelFlow started", trace);
        var settings = BootTests.Settings(save);
        Assert.Empty(settings["GateManager.PersistableState"]["keys"]);
        // Nothing is completed past the twelve levels, and the failure takes one of the five
        // lives.
        Assert.Equal(12, settings["LevelDatabase.PersistableState"]["completedPoints"]["Main"].Count());
        Assert.Equal(4, (int)settings["Synetro.InventoryManager.PersistableState"]["items"]["Life"]);
    }

    /// <summary>
    /// Builds the managers in-process on a fresh save: user settings, then views, then progression
    /// with `completed` levels at 100 points each, and only then the gate manager, which reads that
    /// progress.
    /// </summary>
    private static GateManager Gates(int completed)
    {
        Application.persistentDataPath = BootTests.NewSaveFolder();
        UserSettingsManager.CreateInstance(0, null, m => { });
        UIViewManager.CreateInstance(null);
        MainProgressionManager.CreateInstance(null, null, new LevelDatabaseCollection(null, null)).GetDatabase().CompletedPoints.AddRange(Enumerable.Repeat(100, completed));
        return GateManager.CreateInstance(null);
    }

    private static bool Shows(GateView view, string button)
    {
        // Finds a direct child of the view by name and reports whether it is active; First throws
        // if the child is missing.
        return Enumerable.Range(0, view.transform.childCount).Select(view.transform.GetChild).First(c => c.name == button).gameObject.activeSelf;
    }

    [Fact]
    public void TheCurrentGateIsTheLastOneReachedAndStaysCurrentOnceItsKeyOpensIt()
    {
        // With 11 levels completed no gate is reached yet.
        Assert.False(Gates(11).GetCurrentGate().IsValid);
        Assert.False(GateManager.Instance.PlayerOnGate);

        var gates = Gates(12);
        // With 12 completed, the gate level is index 12 and the player stands on it, so the play
        // button shows.
        Assert.Equal(12, gates.CurrentGateLevel.Index);
        Assert.True(gates.PlayerOnGate);
        Assert.True(Shows(UIViewManager.Instance.ShowView<GateView>().View, "playButton"));

        // After the gate level is won and its key added, the same gate stays current but is
        // complete, and the view swaps the play button for continue.
        gates.CurrentGateLevel.SaveSessionAccomplishment(100, false);
        gates.AddKey();
        Assert.Equal(12, gates.GetCurrentGate().Index);
        Assert.True(gates.CurrentGateComplete);
        Assert.False(gates.PlayerOnGate);
        var view = UIViewManager.Instance.ShowView<GateView>().View;
        Assert.True(Shows(view, "continueButton") && !Shows(view, "playButton"));
    }
}
