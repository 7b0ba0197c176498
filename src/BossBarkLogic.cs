using System;
using System.Collections;
using ECS;
using UnityEngine;

public class BossBarkLogic : BossLogic
{
    public Func<Vector3[], Action, IEnumerator> MovePiecesToTarget;

    /// <summary>
    /// Bark brings a piece to each tile of the top row, in place of the piece there: one of each
    /// colour in turn.
    /// </summary>
    protected override IEnumerator Act(GameLogic game)
    {
        if (MovePiecesToTarget == null) yield break;
        var tiles = game.Board.Tiles.FindAll(t => t.Location.y == game.Board.Tiles[0].Location.y);
        int landed = 0;
        yield return MovePiecesToTarget(tiles.ConvertAll(t => t.transform.position).ToArray(), () =>
        {
            game.Simulation.PieceAt(tiles[landed].Location).GetComponent<CellElement>().Type = new EntityType { Id = landed % 4 + 1 };
            landed++;
        });
    }
}
