using System;
using System.Collections.Generic;
using ECS;

/// <summary>
/// What a booster does on the board, at the first piece tapped for it or, with none tapped (a
/// pre-game booster), at the middle one of the pieces.
/// </summary>
public class BoosterPower
{
    public class BoosterPowerParameters
    {
        public InventoryItem BoosterId;
        public BoosterPower BoosterPower;
    }

    private readonly InventoryItem boosterId;

    public BoosterPower(InventoryItem boosterId)
    {
        this.boosterId = boosterId;
    }

    /// <summary>
    /// Clears what the booster's name says: the piece's row, its column, the piece alone, the
    /// square of pieces around it or the pieces of its colour; a swap trades the places of the two
    /// pieces tapped, shown when the board settles.
    /// </summary>
    public virtual void Apply(GameLogic game, List<Entity> tapped)
    {
        var pieces = game.Simulation.World.Entities.FindAll(e => e.GetComponent<CellElement>() != null);
        var piece = tapped.Count > 0 ? tapped[0] : pieces[pieces.Count / 2];
        Point at = piece.GetComponent<BoardPosition>().Position;
        switch ((string)boosterId)
        {
            case BoosterManager.SwapAnyBooster:
                piece.GetComponent<BoardPosition>().Position = tapped[1].GetComponent<BoardPosition>().Position;
                tapped[1].GetComponent<BoardPosition>().Position = at;
                return;
            case BoosterManager.ClearHorizontalBooster:
                pieces = pieces.FindAll(e => e.GetComponent<BoardPosition>().Position.y == at.y);
                break;
            case BoosterManager.ClearVerticalBooster:
                pieces = pieces.FindAll(e => e.GetComponent<BoardPosition>().Position.x == at.x);
                break;
            case BoosterManager.ClearSingleBooster:
                pieces = new List<Entity> { piece };
                break;
            case BoosterManager.SquareRemoverBooster:
                pieces = pieces.FindAll(e => Math.Abs(e.GetComponent<BoardPosition>().Position.x - at.x) <= 1 && Math.Abs(e.GetComponent<BoardPosition>().Position.y - at.y) <= 1);
                break;
            default:
                pieces = pieces.FindAll(e => e.GetComponent<CellElement>().Type.Id == piece.GetComponent<CellElement>().Type.Id);
                break;
        }
        game.ClearPieces(pieces);
    }
}
