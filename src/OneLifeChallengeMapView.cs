/*
 * Shows the one-life challenge's map and serves as its own map streamer data provider. The
 * unlocked level is the challenge manager's next level, and the avatar reads that level through a
 * lambda. ViewLoad copies the init data in the base and then subscribes to dot clicks. Only a
 * click on the next level's dot starts a challenge level flow, and the Android back button fades
 * to the main map.
 */
using System.Collections;
using VelviNia.FeatureManager;
using VelviNia.Foundation;

/// <summary>
/// The one-life challenge's map: its levels' dots, where only the next level's dot starts a level.
/// The back button returns to the main map.
/// </summary>
public class OneLifeChallengeMapView : MapView, MapStreamer.IDataProvider
{
    private OneLifeChallengeManager Manager
    {
        get { return FeatureManager.GetFeatureHandler<OneLifeChallengeManager>(); }
    }

    /// <summary>
    /// Reports no level limit of its own to the streamer.
    /// </summary>
    int MapStreamer.IDataProvider.MaxAvailableLevel { get { return int.MaxValue; } }

    protected override string LevelType
    {
        get { return LevelFlowBase.LEVEL_TYPE_ONE_LIFE_CHALLENGE; }
    }

    protected override LevelDatabaseCollection LevelDatabaseCollection
    {
        get { return ManagerRepository.Get<LevelDatabaseCollection>(); }
    }

    protected override MapStreamerCollection MapStreamerCollection
    {
        get { return ManagerRepository.Get<MapStreamerCollection>(); }
    }

    protected override LevelProxy FarthestUnlockedLevel
    {
        get { return Manager.GetNextLevel; }
    }

    protected override LevelProxy FarthestCompletedLevel
    {
        get
        {
            // The completed level is the one before the count of completed levels: with 3
            // completed, this is index 2.
            var database = Manager.GetNextLevel.RootDatabase;
            return database.GetLevel(database.CompletedPoints.Count - 1);
        }
    }

    protected override MapStreamer.IDataProvider GetMapStreamerDataProvider
    {
        get { return this; }
    }

    protected override MapAvatarController.IDataRetriever GetMapAvatarDataRetriever()
    {
        // The lambda is read on each use, so the avatar follows progress without a new retriever.
        // The false argument means the avatar controller gets no other players' avatars.
        return new MapAvatarControllerDataRetriever(mapStreamer, () => Manager.GetNextLevel.Index, false);
    }

    protected override void ViewLoad(object[] parameters)
    {
        base.ViewLoad(parameters);
        // Dot taps raised by the streamer reach HandleScrollPanelClicked from here on.
        mapStreamer.MapDotClicked += HandleScrollPanelClicked;
    }

    /// <summary>
    /// After a completed level the avatar walks on to the next one.
    /// </summary>
    protected override IEnumerator StartupSequence()
    {
        // When the map opens after progress, ViewWillAppear has placed the avatar one level back,
        // so this walk ends on the newly unlocked level.
        if (didProgress && !allLevelsCompleted)
        {
            yield return MovePlayerAvatar(FarthestUnlockedLevel.PreviousLevel, FarthestUnlockedLevel);
        }
    }

    protected override void HandleScrollPanelClicked(MapDotBase mapDot)
    {
        // Every dot the streamer reports must be a LevelDot, or this cast throws.
        LevelProxy level = ((LevelDot)mapDot).Level;
        // Taps on completed or locked dots do nothing.
        if (level == Manager.GetNextLevel)
        {
            Flow.Start(new OneLifeChallengeLevelFlow(level));
        }
    }

    protected override UIViewManager.UIViewState ShowNoMoreLivesView()
    {
        return UIViewManager.Instance.ShowView<NoMoreLivesView>();
    }

    protected override IEnumerator ShowCrossPromotionView()
    {
        // There is no cross-promotion, so the lives button's sequence ends after the no-lives
        // view.
        yield break;
    }

    /// <summary>
    /// No buttons over this map.
    /// </summary>
    protected override UIViewManager.UIViewState ShowMapButtonView()
    {
        // MapView.ViewDidAppear ignores this result, so returning no view state is enough.
        return null;
    }

    protected override void OnAndroidBackButton()
    {
        UIViewManager.Instance.FadeAndSwitchView<MainMapView>();
    }
}
