using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialSpeech : MonoBehaviour
{
    public class SpeechParameters
    {
        public string Message;
        public string Title;
        public bool ShowTapToContinue;
        public TutorialFaceType TutorialFaceType;
    }

    public void Initialize(SpeechParameters parameters)
    {
        throw new NotImplementedException();
    }

    public void Hide()
    {
        throw new NotImplementedException();
    }
}

public class TutorialFinger : MonoBehaviour
{
    public void StartAnimation(Vector3 from, Vector3 to, float duration)
    {
        throw new NotImplementedException();
    }
}

public class TutorialSpeechBubble : MonoBehaviour
{
    public string Message { get; set; }

    public void SetCharacter(CCBTutorial.Character character)
    {
        throw new NotImplementedException();
    }
}

public class CCBTutorial
{
    public enum Character
    {
        Valvavan,
        Jon
    }

    public Character character;
    public List<CCBTutorialStep> steps = new List<CCBTutorialStep>();
}

public class CCBTutorialStep
{
    public enum DismissType
    {
        TapToContinue,
        TapCluster,
        TapPowerPiece,
        UseBooster,
        UseBoosterForced,
        HighlightGoals,
        HighlightMoves
    }

    public string message;
    public DismissType dismissType;
    public List<Point> activeCells = new List<Point>();
    public bool showFinger;
    public Point fingerLocation;
    public float customMessagePosition;
    public int highlightGoal;
    public InventoryItem boosterId;
    public float delayAfterDismiss;
}

/// <summary>
/// Darkens the screen but for the cutouts over what a tutorial step points at.
/// </summary>
public class GameMaskOverlay
{
    public static GameMaskOverlay Instance { get; private set; }

    public void Initialize(Camera camera, LevelSimulation levelSimulation)
    {
        throw new NotImplementedException();
    }

    public void Enable()
    {
        throw new NotImplementedException();
    }

    public void Disable()
    {
        throw new NotImplementedException();
    }

    public void Clear()
    {
        throw new NotImplementedException();
    }

    public void HighlightLocation(Transform target)
    {
        throw new NotImplementedException();
    }

    public void HighlightLocation(Point location)
    {
        throw new NotImplementedException();
    }

    public MaskOverlayCutout CreateCutout(Vector2 size)
    {
        throw new NotImplementedException();
    }

    public void RemoveCutout(MaskOverlayCutout cutout)
    {
        throw new NotImplementedException();
    }

    public void RemoveAllCutouts()
    {
        throw new NotImplementedException();
    }

    public void Destroy()
    {
        throw new NotImplementedException();
    }
}

public class MaskOverlayCutout
{
    public Vector3 WorldPosition;
}

public class CollectGoalCharacter : MonoBehaviour
{
}

public class CollectGoalCreator
{
    public List<CollectGoalCharacter> Characters { get; private set; }
}
