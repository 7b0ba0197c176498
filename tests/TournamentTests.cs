/*
 * End-to-end and in-process tests of the tournament. The end-to-end tests write a save from JSON
 * sections, boot the game on it through BootTests.Host with a script of taps and waits, and then
 * assert on the order of the returned trace lines and on the settings written back to that save.
 * The in-process tests build the managers directly on such a save through Manager, then drive
 * views with UIButton.Send or step fibers by hand.
 */
using System;
using System.Linq;
using Fibers;
using Newtonsoft.Json.Linq;
using Synetro;
using UnityEngine;
using Xunit;

public class TournamentTests
{
    /// A player at level 10, where the tournament and its bronze rank open (silver at 15, gold at 20).
    private const string AtLevel10 = @"""LevelDatabase.PersistableState"": { ""completedPoints"": { ""Main"": [ 150, 150, 150, 150, 150, 150, 150, 150, 150 ] } },
  ""DailyQuestManager.PersistableState"": { ""welcomeShown"": true }";

    /// <summary>
    /// Every end-to-end script starts with this tap on the main map's tournament button.
    /// </summary>
    private const string OpenTournament = "tap MainMapButtonsView ButtonTournamentClicked";

    private static string Save(params string[] sections)
    {
        // Sections are bare JSON members with no braces; they are joined with commas into one
        // object. Manager uses the result as persistentDataPath.
        return BootTests.SaveWith("{ " + string.Join(",\n", sections) + " }");
    }

    private static string Items(int lives, int tournamentLives)
    {
        // For example, Items(5, 1) gives five ordinary lives and a single tournament life.
        return @"""Synetro.InventoryManager.PersistableState"": { ""items"": { ""Life"": " + lives + @", ""TournamentLife"": " + tournamentLives + " } }";
    }

    /// The tournament manager in this process, on a save with these sections.
    private static TournamentManager Manager(params string[] sections)
    {
        // The save path is set before any manager is created, and the one LevelDatabaseCollection
        // is shared by the progression and tournament managers.
        Application.persistentDataPath = Save(sections);
        UserSettingsManager.CreateInstance(0, null, null);
        InventoryManager.CreateInstance();
        UIViewManager.CreateInstance(null);
        var levels = new LevelDatabaseCollection(null, null);
        MainProgressionManager.CreateInstance(null, null, levels);
        return TournamentManager.CreateInstance(null, new TournamentCloudManager(null), levels, null, null, null);
    }

    [Fact]
    public void JoinARankThenAWinIsSubmittedAndALossCostsATournamentLife()
    {
        // With one tournament life, the lost level uses up the last one, which leads to
        // NoMoreLivesView and the 0 checked at the end.
        var save = Save(AtLevel10, Items(5, 1));
        // Join index 1 is silver, still locked at level 10, and index 0 is bronze. The first run
        // wins with taps 7, 0 and 2; the second run loses, declines the extra-move ad and exits.
        var trace = BootTests.Host(save, OpenTournament, "tap TournamentSelectItem JoinButtonClicked 1", "tap TournamentSelectItem JoinButtonClicked 0",
            "tap TournamentTutorialView ContinueClicked", "tap TournamentTutorialView ContinueClicked",
            "tap LevelStartView PlayClicked", "wait 2", "tap Tile Clicked 7", "tap Tile Clicked 0", "tap Tile Clicked 2", "tap LevelCompletedView ContinueClicked", "wait 3",
            "tap LevelStartView PlayClicked", "wait 2", "tap Tile Clicked 5", "tap Tile Clicked 7", "tap Tile Clicked 10", "tap Tile Clicked 0",
            "tap ExtraMoveAdView DismissClicked", "tap LevelFailedView ExitClicked", "wait 3", "tap NoMoreLivesView DismissClicked", "tap TournamentViewButtons ButtonBackClicked");

        // The locked silver rank took no join: bronze closes the select view.
        int joined = BootTests.IndexOf(trace, "[view] TournamentSelectView closed (Bronze)");
        int tutorial = BootTests.IndexOf(trace, "[view] TournamentTutorialView closed (0)");
        Assert.True(joined < tutorial && tutorial < BootTests.IndexOf(trace, "[flow] TournamentLevelFlow started"));
        int won = BootTests.IndexOf(trace, "[view] LevelCompletedView closed (0)");
        // After the win, the first map shown is the tournament map, not the main map.
        Assert.Equal("[view] TournamentMapView shown", trace.Skip(won).First(l => l.Contains("MapView shown")));
        int lost = BootTests.IndexOf(trace, "[view] LevelFailedView closed (Exit)");
        Assert.True(lost < BootTests.IndexOf(trace, "[view] NoMoreLivesView shown"));
        Assert.Equal("[view] MainMapView shown", trace.Last(l => l.Contains("MapView shown")));
        Assert.DoesNotContain(trace, l => l.StartsWith("Exception"));
        var settings = BootTests.Settings(save);
        // Only the won tournament level has points, 120; the lost run adds no entry.
        Assert.Equal(new JArray(120), settings["LevelDatabase.PersistableState"]["completedPoints"]["Tournament"]);
        // The kept score went to the server on the way back to the map.
        Assert.Equal(120, (int)settings["TournamentCloudManager.PersistableState"]["scores"]["0"]);
        // Once the score reaches the server, the pending copy is cleared.
        Assert.Equal(JValue.CreateNull(), settings["TournamentManager.PersistableState"]["unsubmittedScore"]);
        Assert.Equal(0, (int)settings["Synetro.InventoryManager.PersistableState"]["items"]["TournamentLife"]);
    }

    [Fact]
    public void AnEndedTournamentGivesItsPrizeOnceThenOffersTheNextRound()
    {
        // The Replace puts a Tournament list holding 120 into completedPoints. The cloud state
        // holds a silver rank whose end time has long passed, so the tournament opens as ended.
        var save = Save(AtLevel10.Replace("] } }", "], \"Tournament\": [ 120 ] } }"), Items(5, 5),
            @"""TournamentCloudManager.PersistableState"": { ""rank"": ""Silver"", ""endsAt"": ""2000-01-01T00:00:00Z"", ""periodSeconds"": 3 }");
        var trace = BootTests.Host(save, OpenTournament, "tap TournamentEndedView ContinueClicked", "wait 1", "tap TournamentTutorialView ContinueClicked");

        // Each closed view is looked up with its " (0)" result suffix. The indices must already be
        // in ascending order.
        var views = new[] { "TournamentEndedView closed", "TournamentLeaderboardView shown", "TournamentInfoView closed", "TournamentTutorialView closed", "TournamentSelectView shown" }
            .Select(v => BootTests.IndexOf(trace, "[view] " + v + (v.EndsWith("closed") ? " (0)" : ""))).ToList();
        Assert.Equal(views.OrderBy(i => i), views);
        var settings = BootTests.Settings(save);
        // The save holds no Coin item, so all 200 coins come from the prize.
        Assert.Equal(200, (int)settings["Synetro.InventoryManager.PersistableState"]["items"]["Coin"]);
        Assert.Empty(settings["LevelDatabase.PersistableState"]["completedPoints"]["Tournament"]);

        // A second boot on the same save shows no ended view and leaves the coins at 200: the
        // prize is given once.
        trace = BootTests.Host(save, OpenTournament);
        Assert.DoesNotContain("[view] TournamentEndedView shown", trace);
        BootTests.IndexOf(trace, "[view] TournamentSelectView shown");
        Assert.Equal(200, (int)BootTests.Settings(save)["Synetro.InventoryManager.PersistableState"]["items"]["Coin"]);

        // A round of 3 s ends on the map opened with level 2 after a win: the next round starts at level 1.
        string[] join = { "tap TournamentSelectItem JoinButtonClicked 0", "tap TournamentTutorialView ContinueClicked", "tap TournamentTutorialView ContinueClicked" },
            win = { "tap LevelStartView PlayClicked", "wait 2", "tap Tile Clicked 7", "tap Tile Clicked 0", "tap Tile Clicked 2", "tap LevelCompletedView ContinueClicked", "wait 3" };
        // After winning level 1, the script closes level 2's start view and sleeps past the 3 s
        // round, so the ended view appears. It then joins and wins again.
        trace = BootTests.Host(save, new[] { OpenTournament }.Concat(join).Concat(win).Concat(new[] { "tap LevelStartView CloseClicked", "sleep 5", "wait 1",
            "tap TournamentEndedView ContinueClicked", "wait 1", "tap TournamentTutorialView ContinueClicked" }).Concat(join).Concat(win).ToArray());
        // The last bronze join is followed by a started level flow.
        Assert.Contains("[flow] TournamentLevelFlow started", trace.Skip(Array.LastIndexOf(trace, "[view] TournamentSelectView closed (Bronze)")));
        // Still a single 120: the first round's points were cleared, and the new round's win is
        // stored at level 1.
        Assert.Equal(new JArray(120), BootTests.Settings(save)["LevelDatabase.PersistableState"]["completedPoints"]["Tournament"]);
    }

    [Fact]
    public void WithoutTheServersStatusTheErrorViewLeadsBackToTheMainMap()
    {
        // A pending score of 120 sits in the save, and the cloud state is set not to answer.
        var save = Save(AtLevel10, Items(5, 5), @"""TournamentManager.PersistableState"": { ""unsubmittedScore"": { ""Leaderboard"": 0, ""Score"": 120 } }",
            @"""TournamentCloudManager.PersistableState"": { ""answers"": false }");
        var trace = BootTests.Host(save, OpenTournament, "tap NoInternetErrorView Dismiss");

        int error = BootTests.IndexOf(trace, "[view] NoInternetErrorView closed (0)");
        Assert.True(BootTests.IndexOf(trace, "[view] TournamentMapView shown") < error);
        Assert.Equal("[view] MainMapView shown", trace.Last(l => l.Contains("MapView shown")));
        Assert.DoesNotContain("[view] TournamentSelectView shown", trace);
        // The failed status update leaves the pending score unsent and kept.
        Assert.Equal(120, (int)BootTests.Settings(save)["TournamentManager.PersistableState"]["unsubmittedScore"]["Score"]);
    }

    [Fact]
    public void TheErrorViewSaysWhyAndTheStatusUpdateFailsOnceItIsDismissed()
    {
        var manager = Manager(AtLevel10, @"""TournamentCloudManager.PersistableState"": { ""answers"": false }");
        bool? refreshed = null;
        // The fiber is stepped by hand, so each Step shows one point of progress.
        var update = new Fiber(manager.UpdateStatusOrShowDialog(r => refreshed = r), FiberBucket.Manual);
        update.Step();
        var view = UIViewManager.Instance.FindView<NoInternetErrorView>();
        var message = Enumerable.Range(0, view.transform.childCount).Select(view.transform.GetChild).First(c => c.name == "message");

        Assert.Equal("The tournament needs a connection to its server. Please try again later.", message.GetComponent<UILabel>().text);
        // While the error view stays up, the fiber keeps waiting and the callback has not run.
        update.Step();
        Assert.Null(refreshed);
        UIButton.Send(view, "Dismiss");
        // After the dismiss, the next step ends the update and reports false.
        update.Step();
        Assert.False(refreshed);
    }

    [Fact]
    public void BelowItsLevelTheTournamentButtonSaysWhichLevelOpensIt()
    {
        // The Replace drops one entry, leaving 8 completed levels, so the player is below level
        // 10.
        var trace = BootTests.Host(Save(AtLevel10.Replace("150, 150 ]", "150 ]"), Items(5, 5)), OpenTournament);

        BootTests.IndexOf(trace, "[text] Tournament | The tournament opens at level 10. | OK");
        Assert.DoesNotContain("[view] TournamentMapView shown", trace);
    }

    [Fact]
    public void ARankOpensAtItsLevelAndALockedOneSaysWhichLevelAndTakesNoJoin()
    {
        // The Replace turns the last of the 9 entries into six, giving 14 completed levels. The
        // player is at level 15, where silver opens.
        var manager = Manager(AtLevel10.Replace("150 ]", "150, 150, 150, 150, 150, 150 ]"), Items(5, 5));
        var view = UIViewManager.Instance.ShowView<TournamentSelectView>().View;

        Assert.Equal(new[] { true, true, false }, view.items.Select(i => i.joinablePivot.activeSelf));
        Assert.Equal("Until level 20", view.items[2].unlockLabel.text);
        UIButton.Send(view.items[2], "JoinButtonClicked");
        // A join on the locked gold rank is ignored.
        Assert.False(manager.Cloud.TournamentJoined);
        UIButton.Send(view.items[1], "JoinButtonClicked");
        Assert.Equal(TournamentRank.Silver, manager.GetCurrentRank());
        Assert.True(manager.Cloud.TournamentActive);
    }

    [Fact]
    public void TournamentLivesComeBackOneAPeriodAfterUseUpToTheCap()
    {
        // The first life came due 2.5 periods of 1800 s ago. Lives were due at -2.5, -1.5 and -0.5
        // periods, so 1 + 3 = 4, and the next is due half a period from now.
        var due = DateTime.UtcNow.AddSeconds(-2.5 * 1800);
        var manager = Manager(Items(5, 1), @"""TournamentManager.PersistableState"": { ""nextLifeAt"": """ + due.ToString("o") + @""" }");
        var state = UserSettingsManager.Get<TournamentManager.PersistableState>();

        Assert.Equal(4, manager.Lives);
        Assert.Equal(due.AddSeconds(3 * 1800), state.nextLifeAt);
        manager.UseLife();
        // Using a life while below the cap leaves the running timer as it was.
        Assert.Equal(due.AddSeconds(3 * 1800), state.nextLifeAt);
        // With the timer a day overdue, lives refill only to the cap of 5, and the timer is
        // cleared.
        state.nextLifeAt = DateTime.UtcNow.AddDays(-1);
        Assert.Equal(5, manager.Lives);
        Assert.Null(state.nextLifeAt);
        Assert.Equal(5, InventoryManager.Instance.GetAmount("TournamentLife"));
    }
}
