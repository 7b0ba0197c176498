using System;
using UnityEngine;

/// <summary>
/// The menu above the board: score bar, boosters and the theatre of characters.
/// </summary>
public class GameMenu : UIView
{
    public class ScoreBarView
    {
        public GameObject CollectBoxRow;
    }

    public ScoreBarView ScoreBar { get { throw new NotImplementedException(); } }

    public BoosterButton GetBoosterButton(InventoryItem boosterId)
    {
        throw new NotImplementedException();
    }
}

public class BoosterButton : MonoBehaviour
{
    public bool Disabled;
    public bool Free;
}
