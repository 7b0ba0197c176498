/*
 * Shows a dismissible panel whose only handler closes the view with result 0.
 */
using System;
using VelviNia.Lasers.Animations;
using VelviNia.PuzzleGame.Boost;
using VelviNia.PuzzleGame.DailyQuests;
using VelviNia.PuzzleGame.Gameboard;
using VelviNia.PuzzleGame.MainLevels;
using VelviNia.PuzzleGame.Merging;
using UnityEngine;
using Random = UnityEngine.Random;

public class DailyQuestWelcomeView : UIView
{
    private void DismissClicked(UIEvent e)
    {
        Close(0);
    }
}
