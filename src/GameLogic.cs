using System;
using System.Collections;

/// <summary>
/// Plays a level session on its board: moves, boosters, bosses and the resolving of the board.
/// </summary>
public class GameLogic
{
    public LevelSession Session { get; private set; }

    public Board Board { get; private set; }

    public BoosterRunner BoosterRunner { get; private set; }

    public BossRunner BossRunner { get; private set; }

    public PieceSpawner PieceSpawner { get; private set; }

    public IEnumerator Resolveboard(bool afterBossMove)
    {
        throw new NotImplementedException();
    }
}
