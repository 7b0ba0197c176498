using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tiles of the board shown by GameView.
/// </summary>
public class Board
{
    public List<Tile> Tiles { get; private set; }

    public void SetInteractionMask(List<Tile> tiles, bool interactable)
    {
        throw new NotImplementedException();
    }

    public void ClearInteractionMask()
    {
        throw new NotImplementedException();
    }

    public void MaskAllTiles()
    {
        throw new NotImplementedException();
    }
}

public class Tile : MonoBehaviour
{
    public Piece Piece;
    public GameObject TrappedSprite;

    public void FlashColor(Color color, float duration)
    {
        throw new NotImplementedException();
    }
}

public class Piece : MonoBehaviour
{
}

public enum ZLayer
{
    Pieces,
    AboveTilesAndPieces
}

public class ZSorter : MonoBehaviour
{
    public ZLayer layer;
}

public class NormalPiece : Piece
{
    public ZSorter ZSorter;
}

public class PieceSpawner
{
    public void DespawnPiece(Piece piece)
    {
        throw new NotImplementedException();
    }
}

public static class BoardStateLogger
{
    /// <summary>
    /// The last board states for a crash report.
    /// </summary>
    public static Hashtable CrashData { get; private set; }
}

public class BoosterRunner
{
    public enum BoosterState
    {
        Selecting,
        Resolving
    }

    public static event Action<InventoryItem, BoosterState> OnBoosterStateChanged;

    public bool IsBoosterRunning { get { throw new NotImplementedException(); } }

    public IEnumerator RunBooster(VelviNia.PuzzleGame.HotStreak.HotStreakRewards booster, bool fromInventory)
    {
        throw new NotImplementedException();
    }
}

public class BoosterPower
{
    public class BoosterPowerParameters
    {
        public InventoryItem BoosterId;
        public BoosterPower BoosterPower;
    }
}

public class PregameExtraMovesPower : BoosterPower
{
}
