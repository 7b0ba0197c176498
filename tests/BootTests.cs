/*
 * Each test starts the game host as a separate `dotnet Host.dll` process on its own temporary save
 * folder. It feeds the host scripted input lines on standard input and checks the trace printed on
 * standard output, together with the settings.json and crash.json files left in the folder. The
 * static helpers here (fresh folders, seeded saves, reading settings, running the host, finding
 * trace lines) are shared by the other test classes. A save folder can be reused across several
 * Host runs, so a later run sees what an earlier one wrote.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class BootTests
{
    /// <summary>
    /// A save seeded with five lives, five tournament lives and one completed Main level worth 1500
    /// points; the boot test expects this player to skip the intro and land on the main map.
    /// </summary>
    private const string ReturningPlayer = @"{
  ""Synetro.InventoryManager.PersistableState"": { ""items"": { ""Life"": 5, ""TournamentLife"": 5 } },
  ""LevelDatabase.PersistableState"": { ""completedPoints"": { ""Main"": [ 1500 ] } }
}";

    internal static string NewSaveFolder()
    {
        // The "N" format gives 32 hex digits with no hyphens, so every call gets a distinct folder
        // under the temp path; nothing here deletes these folders.
        var folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// A fresh save folder holding these settings.
    internal static string SaveWith(string settings)
    {
        var save = NewSaveFolder();
        File.WriteAllText(Path.Combine(save, "settings.json"), settings);
        return save;
    }

    /// The settings saved in the folder.
    internal static JObject Settings(string save)
    {
        return JObject.Parse(File.ReadAllText(Path.Combine(save, "settings.json")));
    }

    /// Runs the host on the save folder with the input lines and returns its trace, one entry a line.
    internal static string[] Host(string saveFolder, params string[] input)
    {
        var start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false
        };
        // Host.dll is looked up next to the test assembly, and the save folder is its only
        // argument.
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
        start.ArgumentList.Add(saveFolder);
        using (var process = Process.Start(start))
        {
            // Lines go to the host in order; only "sleep" lines are handled here, by blocking the
            // test thread, while every other line (including "wait") is written through to the
            // host.
            foreach (var line in input)
            {
                // "sleep <seconds>": the player pauses in real time, for what runs on the real clock.
                if (line.StartsWith("sleep ")) System.Threading.Thread.Sleep(int.Parse(line.Substring(6)) * 1000);
                else process.StandardInput.WriteLine(line);
            }
            // Closing standard input tells the host no more input will come; the output is then
            // read to the end before WaitForExit so a full output pipe cannot block both
            // processes.
            process.StandardInput.Close();
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            // Lines are split on '\n' and stripped of '\r' so exact comparisons work on either
            // line ending; a trailing newline leaves a last empty entry, which is why some tests
            // skip empty lines.
            return output.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
        }
    }

    internal static int IndexOf(string[] trace, string line)
    {
        // Matches whole lines only; a missing line fails the test and prints the full trace for
        // diagnosis.
        int index = Array.IndexOf(trace, line);
        Assert.True(index >= 0, "missing from the trace: " + line + "\n" + string.Join("\n", trace));
        return index;
    }

    [Fact]
    public void NewPlayerSeesTheLoadingBarFillThenTheIntro()
    {
        var save = NewSaveFolder();
        var trace = Host(save);

        int loading = IndexOf(trace, "[view] LoadingView shown");
        int bootFlow = IndexOf(trace, "[flow] BootFlow started");
        // The loading view must come first, then the boot flow, then the intro.
        Assert.True(loading < bootFlow && bootFlow < IndexOf(trace, "[view] CinematicIntroView shown"));
        // Only fill lines before the boot flow starts are counted; Substring(19) skips the
        // 19-character prefix "[fill] progressBar ", and invariant culture keeps "0.5" parsing the
        // same under any locale.
        var fills = trace.Take(bootFlow).Where(l => l.StartsWith("[fill] progressBar "))
            .Select(l => float.Parse(l.Substring(19), CultureInfo.InvariantCulture)).ToList();
        // 32 fill values are expected, the 31st already at 1; consecutive differences must never
        // be negative, so the bar never goes back, and 1 is its peak.
        Assert.Equal(32, fills.Count);
        Assert.Equal(1f, fills[30]);
        Assert.All(fills.Zip(fills.Skip(1), (a, b) => b - a), step => Assert.True(step >= 0));
        Assert.Equal(1f, fills.Max());
        // A new player's save is written with five lives and five tournament lives.
        var items = Settings(save)["Synetro.InventoryManager.PersistableState"]["items"];
        Assert.Equal(5, (int)items["Life"]);
        Assert.Equal(5, (int)items["TournamentLife"]);
    }

    [Fact]
    public void ReturningPlayerGoesToTheMainMap()
    {
        var save = SaveWith(ReturningPlayer);
        var trace = Host(save);

        Assert.True(IndexOf(trace, "[flow] BootFlow ended") < IndexOf(trace, "[view] MainMapView shown"));
        Assert.DoesNotContain("[view] CinematicIntroView shown", trace);
        Assert.DoesNotContain(trace, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void AFrameThatThrowsLeavesACrashRecordThatTheNextStartReports()
    {
        var save = NewSaveFolder();
        var crashFile = Path.Combine(save, "crash.json");
        // An unparsable settings file makes the boot throw a JsonReaderException, and crash.json
        // then records the views open at that moment, here only LoadingView.
        File.WriteAllText(Path.Combine(save, "settings.json"), "not a save");
        var trace = Host(save);

        Assert.Contains(trace, l => l.StartsWith("Exception: JsonReaderException"));
        Assert.Equal(new JArray("LoadingView"), JObject.Parse(File.ReadAllText(crashFile))["NinjaUIDebugData"]["Views"]);

        // The second run gets a valid returning-player save. The crash report appears as a message
        // box only after the main map is shown; its ButtonA closes it, and the crash file is then
        // deleted.
        File.WriteAllText(Path.Combine(save, "settings.json"), ReturningPlayer);
        trace = Host(save, "tap MessageBoxView ButtonAClicked");
        Assert.True(IndexOf(trace, "[view] MainMapView shown") < IndexOf(trace, "[view] MessageBoxView shown"));
        Assert.Contains(trace, l => l.StartsWith("[text] Whoops!"));
        IndexOf(trace, "[view] MessageBoxView closed (ButtonA)");
        Assert.False(File.Exists(crashFile));
    }
}
