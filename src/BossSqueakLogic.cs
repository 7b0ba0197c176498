using System;
using System.Collections;
using System.Collections.Generic;

public class BossSqueakLogic : BossLogic
{
    public Func<Tile[], Action<Tile[]>, IEnumerator> TrapTiles;

    /// <summary>
    /// Squeak traps the tiles of the top row: until the next traps they take no taps.
    /// </summary>
    protected override IEnumerator Act(GameLogic game)
    {
        if (TrapTiles == null) yield break;
        var tiles = game.Board.Tiles.FindAll(t => t.Location.y == game.Board.Tiles[0].Location.y);
        yield return TrapTiles(tiles.ToArray(), trapped => game.Board.SetInteractionMask(new List<Tile>(trapped), false));
    }
}
