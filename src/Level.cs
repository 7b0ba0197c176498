using System.Collections.Generic;

/// <summary>
/// A level's data: its moves, star thresholds, board and tutorial.
/// </summary>
public class Level
{
    public string name;
    /// <summary>
    /// "normal" or "gate".
    /// </summary>
    public string kind = "normal";
    public int moves;
    public int[] starThresholds = new int[3];
    /// <summary>
    /// The board's rows, top first: a letter is a piece of that colour, '*' a power piece, '.' no cell.
    /// </summary>
    public List<string> board = new List<string>();
    /// <summary>
    /// The colours that drop in from the top, taken in turn.
    /// </summary>
    public string refill = "";
    /// <summary>
    /// When set, a completed level skips turning its moves left into points.
    /// </summary>
    public bool disableAftermath;
    /// <summary>
    /// The boss fought on the level, if any.
    /// </summary>
    public BossType? bossType;
    public bool showTutorialOnce;
    public List<TutorialStep> tutorialSteps = new List<TutorialStep>();
    /// <summary>
    /// The step tutorial, for a level that has one.
    /// </summary>
    public CCBTutorial ccbTutorial;
}

public enum TutorialDismissType
{
    TapToContinue,
    MakeSwap,
    UseBooster
}

public enum TutorialFaceType
{
    Happy
}

public class TutorialStep
{
    public string title;
    public string message;
    public TutorialFaceType tutorialFaceType;
    public TutorialDismissType dismissType;
    public bool showCollectInfo;
    public List<int> activeCells = new List<int>();
    public int swapAIndex = -1;
    public int swapBIndex = -1;
    public InventoryItem boosterId;
    public float additionalDelay;
}
