using System.Collections.Generic;
using ECS;

/// <summary>
/// The pre-game extra moves: the level is played with more moves.
/// </summary>
public class PregameExtraMovesPower : BoosterPower
{
    public const int ExtraMoves = 3;

    public PregameExtraMovesPower() : base(BoosterManager.ExtraMovesBooster)
    {
    }

    public override void Apply(GameLogic game, List<Entity> tapped)
    {
        game.Session.AddMoves(ExtraMoves);
    }
}
