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

    /// <summary>
    /// Blank art: the tile has no colour to flash.
    /// </summary>
    public void FlashColor(Color color, float duration)
    {
    }
}
