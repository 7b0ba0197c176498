/*
 * These host-process tests follow a new player from the cinematic intro into level 1 and on to the
 * map. They check the ordered music and camera lines and what is saved, once after the intro is
 * watched and once after it is skipped. A second run on the same folder confirms the intro is not
 * shown again.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class FirstTimeTests
{
    /// Level 1 won and level 2 started from the map, whose loading screen shows only once the first time is over.
    private static string[] ThenWinLevel1AndPlayLevel2(params string[] intro)
    {
        // The intro lines come first, then two winning taps on level 1, the continue tap, and the
        // start of level 2 from the map; the "wait" lines are passed to the host, not slept here.
        return intro.Concat(new[] { "tap Tile Clicked 7", "tap Tile Clicked 0", "wait 3", "tap LevelCompletedView ContinueClicked", "wait 3", "tap LevelStartView PlayClicked", "wait 3" }).ToArray();
    }

    /// <summary>
    /// Keeps only music and camera lines, in trace order, so their sequence can be compared
    /// exactly.
    /// </summary>
    private static string[] MusicAndCameras(string[] trace)
    {
        return trace.Where(l => l.StartsWith("[music]") || l.StartsWith("[camera]")).ToArray();
    }

    [Fact]
    public void TheDrinkPlaysTheIntroIntoLevel1WhoseWinLeadsToTheMap()
    {
        var save = BootTests.NewSaveFolder();
        var trace = BootTests.Host(save, ThenWinLevel1AndPlayLevel2("tap CinematicIntroView DrinkButtonClicked"));

        // Behind the intro the board waits, without a start view or a loading screen, its cameras off under the intro's music.
        int game = BootTests.IndexOf(trace, "[view] GameView shown");
        // The first-time flow starts directly before the board is shown, with no start view or
        // loading screen between them.
        Assert.Equal("[flow] FirstTimeFlow started", trace[game - 1]);
        Assert.Equal(new[] { "[music] MusicBeforeButton", "[camera] Layer GameMenu off", "[camera] Layer GameView off", "[music] MusicAfterButton",
            "[camera] Layer GameMenu on", "[camera] Layer GameView on", "[music] GameplayMusic", "[music] MapMusic", "[music] GameplayMusic" }, MusicAndCameras(trace));
        // The level-1 result comes only after the intro has closed, and level 2's start view and
        // loading screen come only after the map.
        int map = BootTests.IndexOf(trace, "[view] MainMapView shown");
        Assert.True(BootTests.IndexOf(trace, "[view] CinematicIntroView closed (null)") < BootTests.IndexOf(trace, "[view] LevelCompletedView shown"));
        Assert.True(map < BootTests.IndexOf(trace, "[view] LevelStartView shown") && map < BootTests.IndexOf(trace, "[view] LoadingScreenView shown"));
        // Only level 1 is saved as completed, with 120 points.
        Assert.Equal(new JArray(120), BootTests.Settings(save)["LevelDatabase.PersistableState"]["completedPoints"]["Main"]);

        // A second run on the same folder goes to the map and does not replay the intro.
        trace = BootTests.Host(save);
        BootTests.IndexOf(trace, "[view] MainMapView shown");
        Assert.DoesNotContain("[view] CinematicIntroView shown", trace);
        Assert.False(File.Exists(Path.Combine(save, "crash.json")));
    }

    [Fact]
    public void SkippingTheIntroGoesStraightToLevel1()
    {
        // The skip button is tapped twice in a row.
        var trace = BootTests.Host(BootTests.NewSaveFolder(), ThenWinLevel1AndPlayLevel2("tap CinematicIntroView SkipIntroClicked", "tap CinematicIntroView SkipIntroClicked"));

        // Unlike watching, skipping never plays MusicAfterButton, and gameplay music starts before
        // the cameras come back on.
        Assert.Equal(new[] { "[music] MusicBeforeButton", "[camera] Layer GameMenu off", "[camera] Layer GameView off", "[music] GameplayMusic",
            "[camera] Layer GameMenu on", "[camera] Layer GameView on", "[music] MapMusic", "[music] GameplayMusic" }, MusicAndCameras(trace));
        // The intro's layer is gone: a second tap finds no intro.
        BootTests.IndexOf(trace, "[input] nothing to tap: CinematicIntroView 0");
        // After the skip, level 2's loading screen still follows the map.
        Assert.True(BootTests.IndexOf(trace, "[view] MainMapView shown") < BootTests.IndexOf(trace, "[view] LoadingScreenView shown"));
    }
}
