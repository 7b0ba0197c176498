using System;
using UnityEngine;

/// <summary>
/// A booster's button in the game menu; a tap reaches its listeners unless it is disabled.
/// </summary>
public class BoosterButton : MonoBehaviour
{
    public bool Disabled;
    /// <summary>
    /// Its next use takes none of the player's boosters.
    /// </summary>
    public bool Free;
    public InventoryItem BoosterId;

    public event Action<BoosterButton> Tapped;

    private void Clicked(UIEvent e)
    {
        if (!Disabled && Tapped != null) Tapped(this);
    }
}
