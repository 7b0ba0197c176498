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

    /// <summary>
    /// The view's child 0: the theatre's cameras, without and with the safe area, as its children.
    /// </summary>
    [SerializeField] private Animation cameraAnimation;
    [SerializeField] private ScoreBarView scoreBar;

    public ScoreBarView ScoreBar { get { return scoreBar; } }

    /// <summary>
    /// The parameter is the GameLogic of the level played.
    /// </summary>
    protected override void ViewLoad(object[] parameters)
    {
        scoreBar.Stars.Initialize(((GameLogic)parameters[0]).Session);
        new GameObject("Camera", typeof(Camera)).transform.SetParent(cameraAnimation.transform, false);
        new GameObject("CameraSafeArea", typeof(Camera)).transform.SetParent(cameraAnimation.transform, false);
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
