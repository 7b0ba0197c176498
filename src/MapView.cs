using System.Collections;
using Fibers;
using Synetro;
using UnityEngine;

public abstract class MapViewBase : UIView
{
    /// <summary>
    /// What a map shows when it opens: the level to focus, the level whose start view opens, and what was played before.
    /// </summary>
    public class MapViewInitData
    {
        public LevelProxy levelToFocus;
        public LevelProxy levelToShowAtStartup;
        public string lastLevelPlayedType;
        public bool didProgress;

        public MapViewInitData()
        {
        }

        public MapViewInitData(LevelProxy levelToFocus, LevelProxy levelToShowAtStartup, string lastLevelPlayedType, bool didProgress)
        {
            this.levelToFocus = levelToFocus;
            this.levelToShowAtStartup = levelToShowAtStartup;
            this.lastLevelPlayedType = lastLevelPlayedType;
            this.didProgress = didProgress;
        }
    }
}

/// <summary>
/// A scrolling map of level dots with the player's avatar, which runs a startup sequence each time it appears.
/// </summary>
public abstract class MapView : MapViewBase
{
    [SerializeField] public MapStreamer mapStreamer;
    [SerializeField] protected MapAvatarController mapAvatarController;
    [SerializeField] private UIScrollablePanel scrollPanel;

    protected LevelProxy levelToFocus;
    protected LevelProxy levelToShowAtStartup;
    protected string lastLevelPlayedType;
    protected bool didProgress;
    protected bool allLevelsCompleted;
    protected Fiber startupSequenceFiber = new Fiber();

    public UIScrollablePanel ScrollPanel { get { return scrollPanel; } }

    public Camera ViewCamera { get { return UIViewManager.Instance.GetViewLayerWithView(this).ViewCamera; } }

    protected abstract string LevelType { get; }

    protected abstract LevelDatabaseCollection LevelDatabaseCollection { get; }

    protected abstract MapStreamerCollection MapStreamerCollection { get; }

    protected abstract LevelProxy FarthestUnlockedLevel { get; }

    protected abstract LevelProxy FarthestCompletedLevel { get; }

    protected abstract MapStreamer.IDataProvider GetMapStreamerDataProvider { get; }

    protected abstract MapAvatarController.IDataRetriever GetMapAvatarDataRetriever();

    protected abstract IEnumerator StartupSequence();

    protected abstract void HandleScrollPanelClicked(MapDotBase mapDot);

    protected abstract UIViewManager.UIViewState ShowNoMoreLivesView();

    protected abstract IEnumerator ShowCrossPromotionView();

    protected abstract UIViewManager.UIViewState ShowMapButtonView();

    /// <summary>
    /// An optional first parameter is the MapViewInitData the map opens with.
    /// </summary>
    protected override void ViewLoad(object[] parameters)
    {
        var initData = parameters.Length > 0 ? parameters[0] as MapViewInitData : null;
        if (initData != null)
        {
            levelToFocus = initData.levelToFocus;
            levelToShowAtStartup = initData.levelToShowAtStartup;
            lastLevelPlayedType = initData.lastLevelPlayedType;
            didProgress = initData.didProgress;
        }
    }

    /// <summary>
    /// Spawns the map and puts the avatar on the farthest unlocked level, or on the level before it
    /// when the map opens with progress to walk on, then focuses levelToFocus or else the avatar's level.
    /// </summary>
    protected override void ViewWillAppear()
    {
        LevelProxy farthest = FarthestUnlockedLevel;
        allLevelsCompleted = FarthestCompletedLevel.IsValid && !FarthestCompletedLevel.NextLevel.IsValid;
        mapStreamer.Initialize(farthest.RootDatabase.Map, MapStreamerCollection, GetMapStreamerDataProvider, GetMapAvatarDataRetriever());
        // The crates go under the scroll root, so it moves with the dots.
        ScrollPanel.ScrollRoot.SetParent(mapStreamer.transform, false);
        mapAvatarController.Initialize(GetMapAvatarDataRetriever());
        mapAvatarController.UpdatePlayerAvatar(didProgress && !allLevelsCompleted ? farthest.Index - 1 : -1);
        mapStreamer.FocusCameraOnLevel(levelToFocus.IsValid ? levelToFocus.Index : farthest.Index);
    }

    protected override void ViewDidAppear()
    {
        ShowMapButtonView();
        RunStartupSequence();
    }

    protected void RunStartupSequence()
    {
        startupSequenceFiber.Start(StartupSequence());
    }

    protected IEnumerator MovePlayerAvatar(LevelProxy from, LevelProxy to)
    {
        return mapAvatarController.MovePlayerAvatar(from.Index, to.Index);
    }

    public virtual void UpdateAll()
    {
        UpdateDots();
        UpdateAllAvatars();
    }

    protected void UpdateAllAvatars()
    {
        mapAvatarController.UpdateAllAvatars();
    }

    protected void UpdateDots()
    {
        mapStreamer.Dots.ForEach(dot => dot.UpdateUI());
    }

    /// <summary>
    /// The synced progress may have more levels to show.
    /// </summary>
    protected void OnFacebookLoginSync()
    {
        mapStreamer.ForceRespawn();
    }

    protected void RefocusCamera()
    {
        mapStreamer.FocusCameraOnLevel(FarthestUnlockedLevel.Index);
    }

    /// <summary>
    /// The lives button: the lives view, then, with still no lives, a cross-promotion.
    /// </summary>
    private void ButtonLivesClicked(UIEvent e)
    {
        FiberCtrl.Pool.Run(ShowLives());
    }

    private IEnumerator ShowLives()
    {
        yield return ShowNoMoreLivesView().WaitForClose();
        if (InventoryManager.Instance.Lives <= 0)
        {
            yield return ShowCrossPromotionView();
        }
    }
}
