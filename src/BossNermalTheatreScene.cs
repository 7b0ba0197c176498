/*
 * Gives the Nermal boss logic a tile-modifying coroutine. It plays every boss actor's action
 * animation and waits 0.7 seconds. It then runs a camera shake and one removal routine per tile in
 * parallel on a manually stepped fiber. Each removal shakes its piece, clears it from the tile and
 * throws it off to a random side with a spin and a fall. The outer coroutine waits only until
 * every tile has started falling, then resolves the board.
 */
using System.Collections;
using System.Collections.Generic;
using Fibers;
using NinjaUI;
using UnityEngine;

public class BossNermalTheatreScene : BossTheatreScene
{
    private BossNermalController bossNermalController;
    private Fiber tileAnimationFiber = new Fiber(FiberBucket.Manual);

    /// <summary>
    /// Steps only the tile fiber. Its manual bucket means the removal animations advance only
    /// through this call.
    /// </summary>
    protected override void Step()
    {
        tileAnimationFiber.Step();
    }

    protected override void SetBossController()
    {
        foreach (var actor in bossActors)
        {
            if (actor.BossController is BossNermalController)
            {
                bossNermalController = actor.BossController as BossNermalController;
                break;
            }
        }
    }

    protected override void InitializeBossLogic()
    {
        GetBossLogic<BossNermalLogic>().ModifyTiles = ModifyTiles;
    }

    protected override T GetBossLogic<T>()
    {
        return bossNermalController.GetLogic<T>();
    }

    private IEnumerator ModifyTiles(GameLogic game, List<Tile> tiles)
    {
        // Slot 0 holds the camera shake and tile i goes in slot i + 1, so three tiles give four
        // parallel routines.
        var enums = new IEnumerator[tiles.Count + 1];
        int numberOfTilesStartedFalling = 0;
        for (int i = 0; i < tiles.Count; i++)
        {
            // Removals are staggered by 0.02 s per index, so the third tile (index 2) starts after
            // 0.04 s.
            enums[i + 1] = RemovePiece(game, tiles[i], i * 0.02f, () => { numberOfTilesStartedFalling++; });
        }

        enums[0] = CameraShaker.ShakeDecreasing(0.3f, 10f, 30f, 0, false);

        foreach (var actor in bossActors)
        {
            actor.PlayActionAnimation();
        }

        yield return FiberHelper.Wait(0.7f);

        tileAnimationFiber.Start(FiberHelper.RunParallel(enums));

        // Waits on the counter, not the fiber, so the board resolves while pieces are still
        // flying. The loop ends only once each removal has called its startedFalling callback.
        while(true)
        {
            if (numberOfTilesStartedFalling == tiles.Count) { break; }
            yield return null;
        }

        yield return game.ResolveBoard(true);
    }

    private IEnumerator RemovePiece(GameLogic game, Tile tile, float delay, System.Action startedFalling)
    {
        // Tiles without a NormalPiece count as started at once, so the wait for the others ends.
        var piece = tile.Piece as NormalPiece;
        // Tiles without a NormalPiece count as started at once, so they do not hold up the wait
        // for the others.
        if (piece == null) { startedFalling(); yield break; }

        yield return FiberHelper.Wait(delay);

        // Lifts the piece above tiles and pieces so it draws over the board while it shakes and
        // falls.
        piece.ZSorter.layer = ZLayer.AboveTilesAndPieces;
        tile.FlashColor(Color.white, 0f);
        yield return FiberAnimation.ShakeDecreasingLocalPosition(piece.transform, 0.3f, 10f, 30f, 0f);
        yield return FiberHelper.Wait(0.3f);

        tile.FlashColor(Color.white, 0f);
        // The tile is emptied before the fall starts, so the board no longer holds this piece when
        // ResolveBoard runs.
        tile.Piece = null;
        // The despawn is handed to the fiber as an exit action instead of running now, so the
        // piece stays visible for the fall below.
        yield return new Fiber.OnExit(() => game.PieceSpawner.DespawnPiece(piece));

        startedFalling();

        // Picks the side at random: left spins by 860 degrees, right by -860, and either drifts
        // 200 units sideways.
        var moveLeft = Random.value < 0.5f;
        var totalRotation = moveLeft ? 860f : -860f;
        var sourcePosition = piece.transform.position;
        var targetPosition = piece.transform.position + (moveLeft ? Vector3.left : Vector3.right) * 200f;
        var totalFallDistance = 800f;
        yield return FiberAnimation.Animate(1.2f,
            (t) =>
            {
                // The sine goes from 1 to 0 as t rises, so the fall grows from 0 to -800 units. At
                // t = 0.5, 0.5^1.2 ≈ 0.435, giving sin(0.887) ≈ 0.775 and a drop of about 180
                // units.
                var currentFall = (Mathf.Sin(Mathf.Lerp(Mathf.PI / 2f, 0f, Mathf.Pow(t, 1.2f))) - 1) * totalFallDistance;
                piece.transform.position = FiberAnimation.LerpNoClamp(sourcePosition, targetPosition, t) + Vector3.up * currentFall;
                piece.transform.localRotation = Quaternion.Euler(0, 0, totalRotation * t);

            });
    }
}
