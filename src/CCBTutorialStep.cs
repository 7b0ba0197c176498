using System.Collections.Generic;

/// <summary>
/// One step of a step tutorial: its message and what dismisses it.
/// </summary>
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
