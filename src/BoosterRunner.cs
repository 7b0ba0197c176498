using System;
using System.Collections;
using System.Collections.Generic;
using ECS;
using Fibers;
using VelviNia.PuzzleGame.HotStreak;

/// <summary>
/// Runs boosters on a level's board: a pre-game one takes effect at once, an in-game one on the
/// pieces tapped for it.
/// </summary>
public class BoosterRunner
{
    public enum BoosterState
    {
        Selecting,
        Resolving
    }

    public static event Action<InventoryItem, BoosterState> OnBoosterStateChanged;

    private readonly GameLogic game;
    private Tile tapped;

    public BoosterRunner(GameLogic game)
    {
        this.game = game;
        game.Board.TileClicked += tile => tapped = tile;
    }

    public bool IsBoosterRunning { get; private set; }

    /// <summary>
    /// Each of the hot streak's bonus boosters, as many times as it gives.
    /// </summary>
    public IEnumerator RunBooster(HotStreakRewards booster, bool fromInventory)
    {
        foreach (var bonus in booster.Bonus)
        {
            for (int i = 0; i < bonus.Amount; i++)
            {
                yield return RunBooster(bonus.ItemId, fromInventory);
            }
        }
    }

    /// <summary>
    /// An in-game booster first waits, Selecting, for taps on the pieces it takes (two for a swap);
    /// then the booster takes effect, Resolving, using one of the player's when fromInventory.
    /// </summary>
    public IEnumerator RunBooster(InventoryItem boosterId, bool fromInventory)
    {
        IsBoosterRunning = true;
        yield return new Fiber.OnExit(() => IsBoosterRunning = false);
        var pieces = new List<Entity>();
        if (BoosterManager.Instance.IsIngameBooster(boosterId))
        {
            SetState(boosterId, BoosterState.Selecting);
            tapped = null;
            while (pieces.Count < (boosterId == BoosterManager.SwapAnyBooster ? 2 : 1))
            {
                yield return null;
                var piece = tapped != null ? game.Simulation.World.GetSystem<ClickSystem>().Click(tapped.Location) : null;
                tapped = null;
                if (piece != null && !pieces.Contains(piece)) pieces.Add(piece);
            }
        }
        SetState(boosterId, BoosterState.Resolving);
        if (fromInventory) InventoryManager.Instance.Add(boosterId, -1, "booster used");
        game.UseBooster(boosterId, pieces);
    }

    private static void SetState(InventoryItem boosterId, BoosterState state)
    {
        if (OnBoosterStateChanged != null) OnBoosterStateChanged(boosterId, state);
    }
}
