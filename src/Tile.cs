using System;
using UnityEngine;

/// <summary>
/// A cell of the board on screen; a tap on it goes to its board.
/// </summary>
public class Tile : MonoBehaviour
{
    public Piece Piece;
    public GameObject TrappedSprite;
    public Point Location;
    public Board Board;

    private void Clicked(UIEvent e)
    {
        Board.Click(this);
    }

    public void FlashColor(Color color, float duration)
    {
        throw new NotImplementedException();
    }
}
