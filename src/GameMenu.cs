using System;
using System.Collections.Generic;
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
    private readonly List<BoosterButton> boosterButtons = new List<BoosterButton>();
    /// <summary>
    /// Each booster button's place in the menu, in the order of the in-game boosters.
    /// </summary>
    [SerializeField] private List<Vector3> boosterButtonPlaces;
    [SerializeField] private Instantiator theatre;

    public ScoreBarView ScoreBar { get { return scoreBar; } }

    public Theatre Theatre { get { return theatre.GetInstance<Theatre>(); } }

    /// <summary>
    /// The parameter is the GameLogic of the level played. A button for each in-game booster.
    /// </summary>
    protected override void ViewLoad(object[] parameters)
    {
        scoreBar.Stars.Initialize(((GameLogic)parameters[0]).Session);
        new GameObject("Camera", typeof(Camera)).transform.SetParent(cameraAnimation.transform, false);
        new GameObject("CameraSafeArea", typeof(Camera)).transform.SetParent(cameraAnimation.transform, false);
        foreach (string boosterId in BoosterManager.InGameBoosters)
        {
            var button = Prefabs.Create<BoosterButton>(transform);
            button.BoosterId = boosterId;
            button.transform.localPosition = boosterButtonPlaces[boosterButtons.Count];
            boosterButtons.Add(button);
        }
    }

    public BoosterButton GetBoosterButton(InventoryItem boosterId)
    {
        return boosterButtons.Find(b => b.BoosterId == boosterId);
    }
}
