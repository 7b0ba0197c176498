using UnityEngine;

/// <summary>
/// Shown while a level loads.
/// </summary>
public class LoadingScreenView : UIView
{
    [SerializeField] private int displaySeconds = 2;

    public int GetDisplaySecondsForLevelProgress(int levelHumanNumber)
    {
        return displaySeconds;
    }
}
