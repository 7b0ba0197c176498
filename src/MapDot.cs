/*
 * Base for a map dot bound to a level index. Setting LevelId refreshes the UI and passes false
 * outside play mode. Level, IsCompleted and IsUnlocked all resolve through the subclass's level
 * database and fall back to LevelProxy.Invalid when that database is null.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public abstract class MapDot : MapDotBase
{	
    private int dotIndex;

    [Instantiator.SerializeProperty]	
    public override int LevelId
    {
        get { return dotIndex; }
        set {
            dotIndex = value;
            if (Application.isPlaying)
            {
                UpdateUI();
            }
            else
            {
                UpdateUI(false);
            }
        }
    }

	public LevelProxy Level
    {
		get { return LevelContext != null ? LevelContext.GetLevel(dotIndex) : LevelProxy.Invalid; }
	}
	
	public override void Initialize()
    {
		if (!Level.IsValid)
        {
		}
		UpdateUI(true);
	}
	
	public override bool IsCompleted
    {
		get { return Level.IsCompleted; }
	}
	
	public override bool IsUnlocked
    {
		get { return Level.IsUnlocked;	}
	}

    protected abstract ILevelDatabase LevelContext { get; }
	
	public override void UpdateUI()
    {
		UpdateUI(true);
	}

	protected abstract void UpdateUI(bool isGameRunning);
}
