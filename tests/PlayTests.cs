/*
 * These tests cover playing level 3 from a save with two levels done. Through the host process
 * they check a win, running out of moves, failing with one life, lone-piece taps and closing the
 * start view, together with what each leaves in the save. In-process, Game builds a GameLogic for
 * a level. Its moves, then ResolveBoard stepped by hand, are checked against the expected board,
 * points, events and session state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ECS;
using Fibers;
using Newtonsoft.Json.Linq;
using Synetro;
using UnityEngine;
using Xunit;

public class PlayTests
{
    /// A save with levels 1 and 2 completed: level 3's dot is the farthest unlocked one. Level 3's board, top row first:
    /// RRRB / RGGY / BYBY / GBGR, four moves, first star at 100 points.
    internal const string TwoLevelsCompleted = @"{
  ""Synetro.InventoryManager.PersistableState"": { ""items"": { ""Life"": 5, ""TournamentLife"": 5 } },
  ""LevelDatabase.PersistableState"": { ""completedPoints"": { ""Main"": [ 100, 120 ] } }
}";

    /// <summary>
    /// Dot index 2 is level 3, the farthest unlocked one for this save.
    /// </summary>
    private const string PlayLevel3 = "tap LevelDot Clicked 2";


    [Fact]
    public void WinningALevelShowsItsResultAndUnlocksTheNext()
    {
        var save = BootTests.SaveWith(TwoLevelsCompleted);
        // Tiles 7, 0 and 2 win level 3 with one of its four moves left.
        var trace = BootTests.Host(save, PlayLevel3, "tap LevelStartView PlayClicked", "wait 2",
            "tap Tile Clicked 7", "tap Tile Clicked 0", "tap Tile Clicked 2", "tap LevelCompletedView ContinueClicked", "wait 3");

        int aftermath = BootTests.IndexOf(trace, "[view] AftermathView shown");
        int result = BootTests.IndexOf(trace, "[view] LevelCompletedView shown");
        // LastIndexOf finds the map's return after the level, not its showing at startup.
        int map = Array.LastIndexOf(trace, "[view] MainMapView shown");
        Assert.True(aftermath < result && result < BootTests.IndexOf(trace, "[flow] NormalLevelFlow ended") && result < map);
        // Back on the map, the next level is unlocked and its start view opens.
        Assert.Equal("[flow] NormalLevelFlow started", trace[map + 2]);
        Assert.DoesNotContain(trace, l => l.StartsWith("Exception"));
        var settings = BootTests.Settings(save);
        // 100 points from ten pieces, and 20 for the one move left.
        Assert.Equal(new JArray(100, 120, 120), settings["LevelDatabase.PersistableState"]["completedPoints"]["Main"]);
        // The win records four cleared red pieces toward the red-piece achievement and costs no
        // life.
        Assert.Equal(4, (int)settings["AchievementsManager.PersistableState"]["progress"]["ClearRedPieces"]);
        Assert.Equal(5, (int)settings["Synetro.InventoryManager.PersistableState"]["items"]["Life"]);
    }

    [Fact]
    public void RunningOutOfMovesFailsTheLevelAndCostsALife()
    {
        var save = BootTests.SaveWith(TwoLevelsCompleted);
        // The first four taps use all four moves without winning. The ad offer is closed, the
        // failed view's replay restarts the level, and the three winning taps are played again.
        var trace = BootTests.Host(save, PlayLevel3, "tap LevelStartView PlayClicked", "wait 2",
            "tap Tile Clicked 5", "tap Tile Clicked 7", "tap Tile Clicked 10", "tap Tile Clicked 0",
            "tap ExtraMoveAdView OnWatchAdButtonClick", "tap LevelFailedView ReplayClicked", "tap LevelStartView PlayClicked", "wait 2",
            "tap Tile Clicked 7", "tap Tile Clicked 0", "tap Tile Clicked 2", "tap LevelCompletedView ContinueClicked", "wait 3");

        int offer = BootTests.IndexOf(trace, "[view] ExtraMoveAdView closed (0)");
        int failed = BootTests.IndexOf(trace, "[view] LevelFailedView closed (ReplayLevel)");
        // The replay starts from the level's own board: the winning taps win again.
        Assert.True(offer < failed && failed < BootTests.IndexOf(trace, "[view] LevelCompletedView shown"));
        // The failed attempt costs one life.
        Assert.Equal(4, (int)BootTests.Settings(save)["Synetro.InventoryManager.PersistableState"]["items"]["Life"]);
    }

    [Fact]
    public void LeavingAFailedLevelReturnsToTheMapWithNothingUnlocked()
    {
        // The player starts with a single life, so after the failure the replay tap shows the
        // no-lives view instead of a new game.
        var save = BootTests.SaveWith(TwoLevelsCompleted.Replace("\"Life\": 5", "\"Life\": 1"));
        var trace = BootTests.Host(save, PlayLevel3, "tap LevelStartView PlayClicked", "wait 2",
            "tap Tile Clicked 5", "tap Tile Clicked 7", "tap Tile Clicked 10", "tap Tile Clicked 0", "tap ExtraMoveAdView DismissClicked",
            "tap LevelFailedView ReplayClicked", "tap NoMoreLivesView DismissClicked", "wait 3");

        int noLives = BootTests.IndexOf(trace, "[view] NoMoreLivesView shown");
        Assert.True(BootTests.IndexOf(trace, "[view] LevelFailedView closed (ReplayLevel)") < noLives);
        Assert.True(noLives < BootTests.IndexOf(trace, "[flow] NormalLevelFlow ended"));
        // The map's last trace line is a showing, so it is open when the run ends; only the two
        // levels saved earlier stay completed.
        Assert.Equal("[view] MainMapView shown", trace.Last(l => l.StartsWith("[view] MainMapView")));
        Assert.Equal(2, BootTests.Settings(save)["LevelDatabase.PersistableState"]["completedPoints"]["Main"].Count());
    }

    [Fact]
    public void ATapOnALonePieceUsesNoMove()
    {
        var save = BootTests.SaveWith(TwoLevelsCompleted);
        // Tile 3 is the lone piece, so the three taps after it use only three of the four moves
        // and no ad offer appears; a fifth tap on tile 0 uses the fourth move and brings the
        // offer.
        var trace = BootTests.Host(save, PlayLevel3, "tap LevelStartView PlayClicked", "wait 2",
            "tap Tile Clicked 3", "tap Tile Clicked 5", "tap Tile Clicked 7", "tap Tile Clicked 10");
        Assert.DoesNotContain("[view] ExtraMoveAdView shown", trace);

        trace = BootTests.Host(save, PlayLevel3, "tap LevelStartView PlayClicked", "wait 2",
            "tap Tile Clicked 3", "tap Tile Clicked 5", "tap Tile Clicked 7", "tap Tile Clicked 10", "tap Tile Clicked 0");
        BootTests.IndexOf(trace, "[view] ExtraMoveAdView shown");
    }

    [Fact]
    public void ClosingTheStartViewPlaysNothing()
    {
        var save = BootTests.SaveWith(TwoLevelsCompleted);
        var trace = BootTests.Host(save, PlayLevel3, "tap LevelStartView CloseClicked", "wait 2");

        // The closed line names the start view's result type, and the flow ends without a board
        // and without using a life.
        Assert.True(BootTests.IndexOf(trace, "[view] LevelStartView closed (LevelFlowBase+LevelStartResult)") < BootTests.IndexOf(trace, "[flow] NormalLevelFlow ended"));
        Assert.DoesNotContain("[view] GameView shown", trace);
        Assert.Equal(5, (int)BootTests.Settings(save)["Synetro.InventoryManager.PersistableState"]["items"]["Life"]);
    }

    /// <summary>
    /// Builds a level session for the given Main level index on a fresh save, with every game event
    /// added to `events`, and a board root and piece prefab made on the spot.
    /// </summary>
    private static GameLogic Game(int levelIndex, List<GameEvent> events)
    {
        Application.persistentDataPath = BootTests.NewSaveFolder();
        UserSettingsManager.CreateInstance(1, null, m => { });
        GameEventManager.CreateInstance().OnGameEvent += events.Add;
        var database = new LevelDatabaseCollection(null, null).GetLevelDatabase<MainLevelDatabase>((MapIdentifier)"Main");
        var session = new LevelSession(database.GetLevel(levelIndex), "normal", new List<LevelFlowBase.SelectedBooster>());
        session.Initialize();
        var piecePrefab = new GameObject("Piece", typeof(NormalPiece)).GetComponent<NormalPiece>();
        return new GameLogic(session, new GameObject("Board").transform, piecePrefab);
    }

    private static string Colours(GameLogic game, int x)
    {
        // Reads column x at y 0 to 3 and maps type ids 1 to 4 to R, G, B, Y, with id 0 shown as
        // '?'; an id above 4 would throw.
        return string.Concat(Enumerable.Range(0, 4).Select(y => "?RGBY"[game.Simulation.PieceAt(new Point(x, y)).GetComponent<CellElement>().Type.Id]));
    }

    private static void Resolve(GameLogic game)
    {
        // Steps the board resolution fiber by hand until it returns false, with no frames needed.
        var fiber = new Fiber(game.ResolveBoard(false), FiberBucket.Manual);
        while (fiber.Step()) { }
    }

    [Fact]
    public void AMoveClearsTheSameColouredPiecesSideBySideThenPiecesFallAndRefillFromTheTop()
    {
        var events = new List<GameEvent>();
        var game = Game(2, events);

        // On level index 2, tile 0 clears four pieces of type 1, so four PieceCleared events are
        // raised and one move is used.
        Assert.True(game.TryMove(game.Board.Tiles[0]));
        Assert.Equal(4 * GameLogic.PointsPerPiece, game.Session.Points);
        Assert.Equal(1, game.Session.MovesUsed);
        Assert.Equal(4, events.Count(e => e.type == GameEventType.PieceCleared && ((EntityType)e.context).Id == 1));
        Resolve(game);
        // Columns bottom up: what stood below the cleared pieces stays, the refill colours GYRB fill the top.
        Assert.Equal("GBGY", Colours(game, 0));
        Assert.Equal("BYGR", Colours(game, 1));
        Assert.Equal("GBGB", Colours(game, 2));
        Assert.Equal("RYYB", Colours(game, 3));
        Assert.All(game.Board.Tiles, t => Assert.NotNull(t.Piece));
        // After resolving, every tile holds a piece again and the session is still playing.
        Assert.Equal(LevelSession.SessionState.Playing, game.Session.State);
    }

    [Fact]
    public void APowerPieceClearsItsRow()
    {
        var game = Game(4, new List<GameEvent>());

        // On level index 4, tile 6 is a power piece: its move clears all four pieces of row y 2.
        Assert.True(game.TryMove(game.Board.Tiles[6]));
        Assert.Equal(4 * GameLogic.PointsPerPiece, game.Session.Points);
        Assert.All(Enumerable.Range(0, 4), x => Assert.Null(game.Simulation.PieceAt(new Point(x, 2))));
    }

    [Fact]
    public void TheSessionCompletesWhenItsPointsReachTheFirstStar()
    {
        var game = Game(2, new List<GameEvent>());

        foreach (int tile in new[] { 7, 0 })
        {
            game.TryMove(game.Board.Tiles[tile]);
            Resolve(game);
        }
        // Two moves leave 60 points, short of the first star's 100, so the session keeps playing;
        // the third reaches exactly 100 and completes it for the first time.
        Assert.Equal(60, game.Session.Points);
        Assert.Equal(LevelSession.SessionState.Playing, game.Session.State);
        game.TryMove(game.Board.Tiles[2]);
        Resolve(game);
        Assert.Equal(100, game.Session.Points);
        Assert.Equal(LevelSession.SessionState.Completed, game.Session.State);
        Assert.True(game.Session.FirstTimeCompleted);
    }
}
