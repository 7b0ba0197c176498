using System;
using UnityEngine;

/// <summary>
/// The menu above the board: score bar, boosters and the theatre of characters.
/// </summary>
public class GameMenu : UIView
{
    [Serializable]
    public class ScoreBarView
    {
        public StarsWidget Stars;
        public GameObject CollectBoxRow;
    }

    [SerializeField] private ScoreBarView scoreBar;
    [SerializeField] private Instantiator theatre;

    public ScoreBarView ScoreBar { get { return scoreBar; } }

    public Theatre Theatre { get { return theatre.GetInstance<Theatre>(); } }

    /// <summary>
    /// The parameter is the GameLogic of the level played.
    /// </summary>
    protected override void ViewLoad(object[] parameters)
    {
        scoreBar.Stars.Initialize(((GameLogic)parameters[0]).Session);
    }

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
