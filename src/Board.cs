using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tiles of the board shown by GameView, one on each cell, and which of them take taps.
/// </summary>
public class Board
{
    /// <summary>
    /// The tiles that take taps; null when all do.
    /// </summary>
    private List<Tile> interactable;

    public Board(Transform root, LevelSimulation simulation, Level level)
    {
        Tiles = new List<Tile>();
        for (int row = 0; row < level.board.Count; row++)
        {
            for (int x = 0; x < level.board[row].Length; x++)
            {
                var location = new Point(x, level.board.Count - 1 - row);
                if (!simulation.IsCell(location)) continue;
                var tile = Prefabs.Create<Tile>(root);
                tile.Location = location;
                tile.Board = this;
                tile.transform.localPosition = simulation.CameraSystem.LogicToVisual(location);
                Tiles.Add(tile);
            }
        }
    }

    /// <summary>
    /// The tiles row by row, top row first.
    /// </summary>
    public List<Tile> Tiles { get; private set; }

    public event Action<Tile> TileClicked;

    public Tile TileAt(Point location)
    {
        return Tiles.Find(t => t.Location == location);
    }

    public void Click(Tile tile)
    {
        if ((interactable == null || interactable.Contains(tile)) && TileClicked != null)
        {
            TileClicked(tile);
        }
    }

    /// <summary>
    /// Only the given tiles take taps, or, with interactable false, all but them.
    /// </summary>
    public void SetInteractionMask(List<Tile> tiles, bool interactable)
    {
        this.interactable = interactable ? new List<Tile>(tiles) : Tiles.FindAll(t => !tiles.Contains(t));
    }

    public void ClearInteractionMask()
    {
        interactable = null;
    }

    public void MaskAllTiles()
    {
        interactable = new List<Tile>();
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

public static class BoardStateLogger
{
    /// <summary>
    /// The last board states for a crash report.
    /// </summary>
    public static Hashtable CrashData { get; private set; }
}
