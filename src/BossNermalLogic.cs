using System;
using System.Collections;
using System.Collections.Generic;

public class BossNermalLogic : BossLogic
{
    public Func<GameLogic, List<Tile>, IEnumerator> ModifyTiles;

    /// <summary>
    /// The pieces of the bottom row fall off the board; ModifyTiles shows them falling and
    /// resolves the board.
    /// </summary>
    protected override IEnumerator Act(GameLogic game)
    {
        var tiles = game.Board.Tiles.FindAll(t => t.Location.y == 0);
        tiles.ForEach(t => game.Simulation.World.RemoveEntity(game.Simulation.PieceAt(t.Location)));
        yield return ModifyTiles(game, tiles);
    }
}
