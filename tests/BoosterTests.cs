/*
 * Covers boosters from two sides. The Host tests run the whole game on a save built by Save, play
 * a script of taps and waits, then look for view lines in the trace and read inventory and
 * progress back from the save. Game builds a GameLogic on level 3 directly, after creating fresh
 * managers, so the later tests can use boosters and step BoosterRunner's fiber by hand without any
 * view. The managers are reached through static instances and BoosterRunner's state event is
 * static, so their state outlives a single test.
 */
using System.Collections.Generic;
using System.Linq;
using ECS;
using Fibers;
using Newtonsoft.Json.Linq;
using Synetro;
using UnityEngine;
using VelviNia.Foundation;
using Xunit;

public class BoosterTests
{
    /// Levels 1 and 2 completed, with the items given (JSON members) besides the lives.
    private static string Save(string items, params int[] points)
    {
        return MapTests.SaveWithItems("\"Life\": 5, " + items, points);
    }

    private static JToken Items(string save)
    {
        // Reads the item counts from the save as written back; an item never owned has no member,
        // so its token is null.
        return BootTests.Settings(save)["Synetro.InventoryManager.PersistableState"]["items"];
    }

    [Fact]
    public void CompletingTheLevelWhereABoosterUnlocksShowsItsPopupAndGivesItsUnlockAmount()
    {
        var save = Save("\"Coin\": 0", 100, 120, 120);
        var trace = BootTests.Host(save, "tap LevelDot Clicked 3", "tap LevelStartView PlayClicked", "wait 2",
            "tap Tile Clicked 7", "tap Tile Clicked 0", "tap Tile Clicked 2", "tap LevelCompletedView ContinueClicked", "wait 3",
            "tap BoosterUnlockedView ContinueClicked");

        // The unlock popup closes only after the map's buttons view is shown, so it appears back
        // on the map, and it grants three boosters.
        Assert.True(BootTests.IndexOf(trace, "[view] MainMapButtonsView shown") < BootTests.IndexOf(trace, "[view] BoosterUnlockedView closed (0)"));
        Assert.Equal(3, (int)Items(save)["BoosterClearHorizontal"]);
    }

    [Fact]
    public void ABoosterButtonWithNoneLeftSellsThreeForCoinsAndFailsWithoutEnough()
    {
        string[] buy = { "tap LevelDot Clicked 2", "tap LevelStartView PlayClicked", "wait 2", "tap BoosterButton Clicked 0", "tap BuyShopItemView BuyClicked" };
        var save = Save("\"Coin\": 150", 100, 120);
        BootTests.IndexOf(BootTests.Host(save, buy), "[view] BuyShopItemView closed (Success)");
        // Three boosters cost 100 coins: 150 leaves 50, while 99 is too few, so the coins stay and
        // no booster is added.
        Assert.Equal(50, (int)Items(save)["Coin"]);
        Assert.Equal(3, (int)Items(save)["BoosterClearHorizontal"]);

        save = Save("\"Coin\": 99", 100, 120);
        BootTests.IndexOf(BootTests.Host(save, buy), "[view] BuyShopItemView closed (Failed)");
        Assert.Equal(99, (int)Items(save)["Coin"]);
        Assert.Null(Items(save)["BoosterClearHorizontal"]);
    }

    [Fact]
    public void PreGameExtraMovesAndAnInGameClearRowTakeEffectOnceEachAndOnlyWhenOwned()
    {
        var save = Save("\"BoosterExtraMoves\": 1, \"BoosterClearHorizontal\": 1", 100, 120);
        // Level 1 (first star at 60): the extra moves are selected twice, the square remover, which the player lacks, once;
        // the row booster clears RRRB, then the GG of the second row completes the level after one move.
        var trace = BootTests.Host(save, "tap LevelDot Clicked 0", "tap LevelStartView ExtraMovesClicked", "tap LevelStartView ExtraMovesClicked",
            "tap LevelStartView SquareRemoverClicked", "tap LevelStartView PlayClicked", "wait 2", "tap BoosterButton Clicked 0", "tap Tile Clicked 0",
            "tap Tile Clicked 5", "wait 3", "tap LevelCompletedView ContinueClicked");

        BootTests.IndexOf(trace, "[view] LevelCompletedView closed (0)");
        var settings = BootTests.Settings(save);
        // 40 for the row and 20 for the move, then 20 for each of the 4 + 3 moves left.
        Assert.Equal(200, (int)settings["LevelDatabase.PersistableState"]["completedPoints"]["Main"][0]);
        // The row booster's three reds count toward the red-pieces achievement.
        Assert.Equal(3, (int)settings["AchievementsManager.PersistableState"]["progress"]["ClearRedPieces"]);
        // Each booster is spent once: the second extra-moves tap takes no second one, and the
        // unowned square remover takes nothing.
        Assert.Equal(0, (int)Items(save)["BoosterExtraMoves"]);
        Assert.Equal(0, (int)Items(save)["BoosterClearHorizontal"]);
    }

    [Fact]
    public void APreGameSquareRemoverClearsAtTheStartAndTheBoardSettles()
    {
        var save = Save("\"BoosterSquareRemover\": 1", 100, 120);
        // No tile is tapped; the wait lets the board settle and the level end on its own.
        var trace = BootTests.Host(save, "tap LevelDot Clicked 0", "tap LevelStartView SquareRemoverClicked", "tap LevelStartView PlayClicked", "wait 4");

        // The six pieces around the middle one (its square runs off the board's left edge) reach level 1's first star.
        BootTests.IndexOf(trace, "[view] LevelCompletedView shown");
        Assert.Equal(0, (int)Items(save)["BoosterSquareRemover"]);
    }

    /// Level 3's board, top row first: RRRB / RGGY / BYBY / GBGR; tile n is row n / 4, column n % 4.
    private static GameLogic Game()
    {
        // A fresh save folder and new manager instances keep this game from seeing state left by
        // earlier tests.
        Application.persistentDataPath = BootTests.NewSaveFolder();
        UserSettingsManager.CreateInstance(1, null, m => { });
        InventoryManager.CreateInstance();
        GameEventManager.CreateInstance();
        MapPopupManager.CreateInstance(null);
        BoosterManager.CreateInstance();
        var database = new LevelDatabaseCollection(null, null).GetLevelDatabase<MainLevelDatabase>((MapIdentifier)"Main");
        // Level index 2 is level 3, started with no pre-game boosters selected.
        var session = new LevelSession(database.GetLevel(2), "normal", new List<LevelFlowBase.SelectedBooster>());
        session.Initialize();
        return new GameLogic(session, new GameObject("Board").transform, new GameObject("Piece", typeof(NormalPiece)).GetComponent<NormalPiece>());
    }

    private static Entity Piece(GameLogic game, int tile)
    {
        return game.Simulation.PieceAt(game.Board.Tiles[tile].Location);
    }

    /// The tiles left without a piece.
    private static int[] Cleared(GameLogic game)
    {
        // Tiles are checked from 0 to 15, so each expected list must be ascending.
        return Enumerable.Range(0, 16).Where(t => Piece(game, t) == null).ToArray();
    }

    [Fact]
    public void EachInGameBoosterClearsWhatItsNameSaysAndAPreGameOneIsAnnouncedWithoutItsId()
    {
        // Every booster targets tile 6, the G at row 1, column 2: its column is tiles 2, 6, 10 and
        // 14, the greens are 5, 6, 12 and 14, and the square is the three-by-three block around
        // it.
        var expected = new Dictionary<string, int[]>
        {
            { BoosterManager.ClearVerticalBooster, new[] { 2, 6, 10, 14 } },
            { BoosterManager.ClearSingleBooster, new[] { 6 } },
            { BoosterManager.ClearSameColorBooster, new[] { 5, 6, 12, 14 } },
            { BoosterManager.SquareRemoverBooster, new[] { 1, 2, 3, 5, 6, 7, 9, 10, 11 } }
        };
        foreach (var booster in expected)
        {
            // A fresh game per booster keeps clears from adding up; the tiles are still empty when
            // Cleared reads them straight after use.
            var game = Game();
            game.UseBooster(booster.Key, new List<Entity> { Piece(game, 6) });
            Assert.Equal(booster.Value, Cleared(game));
        }

        var swap = Game();
        var red = Piece(swap, 0);
        swap.UseBooster(BoosterManager.SwapAnyBooster, new List<Entity> { red, Piece(swap, 12) });
        Assert.Same(red, Piece(swap, 12));
        // Tile 0 now holds the green piece that was on tile 12.
        Assert.Equal(2, Piece(swap, 0).GetComponent<CellElement>().Type.Id);

        var pregame = Game();
        var used = new List<BoosterPower.BoosterPowerParameters>();
        pregame.BoosterUsed += used.Add;
        pregame.UseBooster(BoosterManager.ExtraMovesBooster, new List<Entity>());
        // Level 3 starts with four moves.
        Assert.Equal(4 + PregameExtraMovesPower.ExtraMoves, pregame.Session.MovesLeft);
        Assert.Null(used.Single().BoosterId);
        Assert.IsType<PregameExtraMovesPower>(used.Single().BoosterPower);
    }

    [Fact]
    public void AnInGameBoosterWaitsForDistinctTapsTheClickSystemAllowsAndTakesOneOfThePlayersOnlyFromTheInventory()
    {
        var game = Game();
        var states = new List<BoosterRunner.BoosterState>();
        BoosterRunner.OnBoosterStateChanged += (id, state) => states.Add(state);
        InventoryManager.Instance.Add(BoosterManager.SwapAnyBooster, 2, "test");
        // Only pieces at board y 3 may be tapped; the taps below show that to be the top row,
        // tiles 0 to 3.
        game.Simulation.World.GetSystem<ClickSystem>().Predicate = e => e.GetComponent<BoardPosition>().Position.y == 3;
        var run = new Fiber(game.BoosterRunner.RunBooster(BoosterManager.SwapAnyBooster, true), FiberBucket.Manual);
        // Stepping before each click keeps the fiber waiting for a tap: the repeated tile 0 is
        // ignored and tile 4 is refused by the predicate, so after three clicks only one target is
        // picked and the booster is still selecting.
        foreach (int tile in new[] { 0, 0, 4 })
        {
            run.Step();
            game.Board.Click(game.Board.Tiles[tile]);
        }
        Assert.True(run.Step());
        Assert.True(game.BoosterRunner.IsBoosterRunning);
        Assert.Equal(new[] { BoosterRunner.BoosterState.Selecting }, states);
        game.Board.Click(game.Board.Tiles[3]);

        // The fiber has ended, the state has moved to Resolving, one of the two swap boosters is
        // spent, and tile 0 holds tile 3's blue piece.
        Assert.False(run.Step());
        Assert.False(game.BoosterRunner.IsBoosterRunning);
        Assert.Equal(BoosterRunner.BoosterState.Resolving, states.Last());
        Assert.Equal(1, InventoryManager.Instance.GetAmount(BoosterManager.SwapAnyBooster));
        Assert.Equal(3, Piece(game, 0).GetComponent<CellElement>().Type.Id);

        // This run ends on its first step and leaves the swap count unchanged.
        run = new Fiber(game.BoosterRunner.RunBooster(BoosterManager.ExtraMovesBooster, false), FiberBucket.Manual);
        Assert.False(run.Step());
        Assert.Equal(1, InventoryManager.Instance.GetAmount(BoosterManager.SwapAnyBooster));
    }
}
