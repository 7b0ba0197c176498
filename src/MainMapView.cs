/*
 * Drives the main level map screen. On load it allows landscape rotation, starts map music unless
 * suppressed, and subscribes to game-event, settings-sync and new-session events. On appear it
 * hooks feature, Facebook and leaderboard events and sets up the avatar location and map crates;
 * each subscription is removed in the matching disappear step. Handlers refresh the map, avatars,
 * gates and level-rush presents when shared progression state changes. The startup sequence waits
 * for any running flow to end, then shows a crash notice, a review prompt or an interstitial, runs
 * the map popup manager and may open the startup level. Opening a level checks that it is unlocked
 * and that lives remain before starting a flow.
 */
using System;
using System.Collections;
using Facebook.Unity;
using Fibers;
using Synetro;
using VelviNia.FeatureManager;
using VelviNia.FeatureManager.DataClasses;
using VelviNia.Foundation;
using VelviNia.FacebookExtras;
using VelviNia.PuzzleGame.MainLevels;
using UnityEngine;

public class MainMapView : MapView, MapStreamer.IDataProvider
{
    // Prevents music from starting from inside the Map (needed to play videos on top of it).
    public static bool DontStartMusic = false;

    // Callback to be called after the map flow is finished
    public Action<bool> StartupFlowFinished;

    /// <summary>
    /// Initialized with a fresh avatar data retriever on every appearance and refreshed again in
    /// UpdateAll.
    /// </summary>
    [SerializeField] private PlayerAvatarMapLocation playerAvatarMapLocation;
    [SerializeField] private UILabel enabledCheatsMessage;

    /// <summary>
    /// Initialized with this view on each appearance; refreshed with didProgress then, and with
    /// false on later refreshes.
    /// </summary>
    [SerializeField] MapCrateController mapCrateController;

    public MapCrateController MapCrateController { get { return mapCrateController; } }
    public MapAvatarController MapAvatarController { get { return mapAvatarController; } }

    /// <summary>
    /// Static and invoked at the end of every ViewDidAppear; the empty delegate lets it be called
    /// when nothing has subscribed.
    /// </summary>
    static  public Action MainMapViewReady = delegate { };

    /// <summary>
    /// Starts true and is cleared when the view disappears, so the startup sequence opens the
    /// startup level only until this view first leaves the screen.
    /// </summary>
    bool openLevelWhenReturning = true;

    /// <summary>
    /// Set only while the startup fiber is running, then read and cleared in that fiber's exit
    /// handler.
    /// </summary>
    bool cloudSettingsWasSynchronized;

    protected override string LevelType
    {
        get { return "normal"; }
    }

    /// <summary>
    /// Looked up from the feature manager on every access rather than cached.
    /// </summary>
    private LevelRushManager LevelRushManager
    {
        get
        {
            return FeatureManager.GetFeatureHandler<LevelRushManager>();
        }
    }

    protected override void ViewLoad(object[] parameters)
    {
        base.ViewLoad(parameters);

        AllowLandscapeOrientation();

        if (!DontStartMusic)
        {
            AudioManager.Instance.SetMusic(SingletonAsset<SoundDatabase>.Instance.MapMusic);
        }

        // These three subscriptions are removed in ViewDidDisappear, not ViewWillDisappear.
        GameEventManager.Instance.OnGameEvent += HandleGameEvent;
        UserSettingsManager.Instance.SettingsSynced += UserSettingsSyncedHandler;
        GameSessionManager.Instance.NewSessionStarted += TryStartStartupSequence;

        ManagerRepository.Get<AdManager>().InitializeIfEnabled();
    }

    private void AllowLandscapeOrientation()
    {
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        // Enabling both landscape directions and then switching to AutoRotation lets the device
        // rotate into landscape; the portrait flags are left unchanged here.
        Screen.orientation = ScreenOrientation.AutoRotation;
    }

    protected override void ViewWillAppear()
    {
        base.ViewWillAppear();
        Analytics.Instance.SetMasterContext(Analytics.MasterContext.Main);
        // Interstitials stay enabled only while this view is shown; ViewDidDisappear turns them
        // off again.
        SynetroAds.RequestControl.isInterstitialEnabled = true;

        ScrollPanel.pixelPerfectCamera = ViewCamera;

        // Clears any existing presents before spawning, so repeated appearances don't stack
        // duplicates.
        RespawnLevelRushPresents();

        // Each of these four subscriptions is undone in ViewWillDisappear.
        FeatureManager.Instance.OnFeatureDeactivated += OnFeatureDeactivated;
        ManagerRepository.Get<FacebookClient>().FacebookLogout += UpdateAllAvatars;
        ManagerRepository.Get<FacebookClient>().FacebookLogin += HandleFacebookLogin;
        LeaderboardManager.Instance.CachedCloudScoresChanged += UpdateAll;

        playerAvatarMapLocation.Initialize(GetMapAvatarDataRetriever());

        MapCrateController.Initialize(this);
        // Passing didProgress lets the crate refresh reflect the progress just made; the other
        // refreshes pass false.
        MapCrateController.RefreshMapCrates(didProgress);
    }

    protected override void ViewWillDisappear()
    {
        base.ViewWillDisappear();

        // Drops the one-shot post-login handler in case the view leaves before the settings sync
        // arrives.
        UserSettingsManager.Instance.SettingsSynced -= RefreshPositionAfterLoginSync;

        FeatureManager.Instance.OnFeatureDeactivated -= OnFeatureDeactivated;
        openLevelWhenReturning = false;
        ManagerRepository.Get<FacebookClient>().FacebookLogout -= UpdateAllAvatars;
        ManagerRepository.Get<FacebookClient>().FacebookLogin -= HandleFacebookLogin;
        LeaderboardManager.Instance.CachedCloudScoresChanged -= UpdateAll;
    }

    private void FocusCameraOnAvatar(bool focusFarthest)
    {
        int farthestUnlockedLevelIndex = MainProgressionManager.Instance.GetFarthestUnlockedLevelProxy().Index;

        // When not focusing the farthest level, the avatar is placed one level back; for example,
        // with farthest unlocked index 12 it sits on 11.
        if (!focusFarthest)
        {
            // We add a minus one here to make the avatar appear on the previous level, because it will automatically
            // move up to the next level when the level starts, this makes the movement more organic.
            mapAvatarController.UpdatePlayerAvatar(farthestUnlockedLevelIndex - 1);
        }
        else
        {
            mapAvatarController.UpdatePlayerAvatar();
        }

        // The camera targets the startup level when it is valid, otherwise the farthest unlocked
        // level, whatever spot the avatar was placed on.
        mapStreamer.FocusCameraOnLevel((levelToShowAtStartup.IsValid) ? levelToShowAtStartup.Index : farthestUnlockedLevelIndex);
        mapStreamer.ForceRespawn();
    }

    protected override void ViewDidAppear()
    {
        base.ViewDidAppear();
        // Subscribed only once the view has fully appeared and removed in ViewDidDisappear.
        ManagerRepository.Get<CloudSynchronizer>().OnSynchronized += HandleCloudSynchronized;
        MainMapViewReady();
    }

    protected override void ViewDidDisappear()
    {
        base.ViewDidDisappear();
        GameEventManager.Instance.OnGameEvent -= HandleGameEvent;
        UserSettingsManager.Instance.SettingsSynced -= UserSettingsSyncedHandler;
        GameSessionManager.Instance.NewSessionStarted -= TryStartStartupSequence;
        ManagerRepository.Get<CloudSynchronizer>().OnSynchronized -= HandleCloudSynchronized;
        SynetroAds.RequestControl.isInterstitialEnabled = false;
        openLevelWhenReturning = false;
    }

    protected override void HandleScrollPanelClicked(MapDotBase mapDot)
    {
        // LevelDot is checked first, so a dot carrying both components opens the LevelDot's level;
        // a dot with neither is ignored.
        LevelDot levelDot = mapDot.GetComponent<LevelDot>();
        GateDot gateDot = mapDot.GetComponent<GateDot>();
        if (levelDot != null)
        {
            TryOpenLevel(levelDot.Level);
        }
        else if (gateDot != null)
        {
            TryOpenLevel(gateDot.Level);
        }
    }

    private void HandleGameEvent(GameEvent e)
    {
        // Only ResetGame is handled; every other event type falls through with no effect.
        switch (e.type)
        {
            case GameEvent.Type.ResetGame:
            {
                RefreshMap();
            }
            break;
        }
    }

    /// <summary>
    /// Respawns streamed map content, then updates every avatar and the gate; used after a game
    /// reset and after a settings sync.
    /// </summary>
    public void RefreshMap()
    {
        mapStreamer.ForceRespawn();
        mapAvatarController.UpdateAllAvatars();
        GateManager.Instance.UpdateGate();
    }

    void OnFeatureDeactivated(ActivatedFeatureInstanceData data)
    {
        // Each check is independent: deactivating level rush removes its presents, while
        // deactivating hard levels redraws the dots.
        if (data.FeatureData.Type == LevelRushManager.FeatureType)
        {
            ((LevelRushManagerProvider)LevelRushManager.Provider).DestroyAllPresents();
        }

        if (data.FeatureData.Type == FeatureManager.GetFeatureHandler<HardLevelsManager>().FeatureType)
        {
            UpdateDots();
        }
    }

    void HandleCloudSynchronized()
    {
        // Syncs that arrive when no startup fiber is alive are ignored here; the flag defers the
        // refocus until the fiber exits.
        if (startupSequenceFiber != null && !startupSequenceFiber.IsTerminated)
        {
            cloudSettingsWasSynchronized = true;
        }
    }

    /// <summary>
    /// Called from the startup fiber's exit when a cloud sync happened meanwhile, so the map
    /// catches up with the synced progress.
    /// </summary>
    void FocusMapOnFarthestLevel()
    {
        mapStreamer.ForceRespawn();

        FocusCameraOnAvatar(true);
        mapAvatarController.UpdateOtherAvatars();
        MapCrateController.RefreshMapCrates(false);
    }

    /// <summary>
    /// Adapter handed to MapPopupManager.Run, supplying the progress animation and the popup
    /// configuration.
    /// </summary>
    class PopupManagerProvider : MapPopupManager.IPopupManagerProvider
    {
        private readonly MainMapView mainMapView;

        public PopupManagerProvider(MainMapView mainMapView)
        {
            this.mainMapView = mainMapView;
        }

        public IEnumerator AnimateProgress()
        {
            // No avatar move or crate unlock is animated once every level is completed.
            if (mainMapView.allLevelsCompleted)
            {
                yield break;
            }

            // The exit action is registered before input is disabled, so input comes back even if
            // the fiber is stopped partway through the animation.
            yield return new Fiber.OnExit(UICamera.EnableInput);
            UICamera.DisableInput();

            LevelProxy proxy = MainProgressionManager.Instance.GetFarthestUnlockedLevelProxy();
            // The avatar walks from the level before the farthest unlocked one up to it, and the
            // crate at that level unlocks only after the move finishes.
            yield return mainMapView.MovePlayerAvatar(proxy.PreviousLevel, proxy);

            yield return mainMapView.MapCrateController.UnlockMapCrateAtLevel(proxy);
        }

        public MapPopupManager.PopupConfig PopupConfig
        {
            get
            {
                return Synetro.ConfigurationManager.Get<MapPopupManager.PopupConfig>();
            }
        }
    }

    /// <summary>
    /// True when a startup level is set, when a gate was last played with progress, or when the
    /// farthest unlocked index is 0 or less, as for a player who hasn't progressed yet.
    /// </summary>
    bool WillShowLevelStartView()
    {
        return levelToShowAtStartup.IsValid ||
                (lastLevelPlayedType == "gate" && didProgress) ||
                MainProgressionManager.Instance.GetFarthestUnlockedLevelIndex() <= 0;
    }

    protected override IEnumerator StartupSequence()
    {
        // Dot clicks are ignored while startup runs; the exit action adds the handler back, and
        // removing it first keeps it from being subscribed twice.
        mapStreamer.MapDotClicked -= HandleScrollPanelClicked;
        yield return new Fiber.OnExit(delegate
        {
            // A cloud sync seen during startup is applied here, after the popups, by refocusing on
            // the farthest level.
            if (cloudSettingsWasSynchronized)
            {
                cloudSettingsWasSynchronized = false;
                FocusMapOnFarthestLevel();
            }

            mapStreamer.MapDotClicked += HandleScrollPanelClicked;
        });

        // Waits one frame at a time until no flow is running.
        while (Flow.Current != null)
        {
            yield return null;
        }

        // Show crash view, big and bad! We don't want users playing on corrupted save files, ever. Ever!
        if (UserCareManager.Instance.CrashedInLastSession)
        {
            var vs = UIViewManager.Instance.ShowView<MessageBoxView>(
                L.Get("Whoops!"),
                L.Get("Looks like Valvavan Food Truck crashed the last time you played. But don't worry, we have returned any coins and boosters you might have lost!"),
                L.Get("OK")
            );
            yield return vs.WaitForClose();
            // The crash flag is reset only after the player has closed the message box.
            UserCareManager.Instance.ResetCrashCheck();
        }

        bool askForReviewShown = false;
        // Stays -1 when no progress was made; the popup manager receives it as the unlocked level.
        int unlockedLevelId = -1;
        if (didProgress)
        {
            unlockedLevelId = PlayerState.FarthestUnlockedLevelIndex;

            if (ManagerRepository.Get<ReviewManager>().IsEnabled) {
                yield return ManagerRepository.Get<ReviewManager>().MarkRun((bool didShow) => {
                    askForReviewShown = didShow;
                });
            }
        }

        // The interstitial is requested only when no review prompt was shown in this run, so the
        // two don't stack.
        if (!askForReviewShown) {
            yield return ManagerRepository.Get<AdManager>().ShowSceneTransitionInterstitial();
        }

        yield return MapPopupManager.Instance.Run(new PopupManagerProvider(this), WillShowLevelStartView(), unlockedLevelId);

        // The startup level opens only if the popup manager asks for the level start view, the
        // view hasn't disappeared since it was created, and the level is valid.
        if (MapPopupManager.Instance.popupResult.shouldShowLevelStartView)
        {
            if (openLevelWhenReturning && levelToShowAtStartup.IsValid)
            {
                TryOpenLevel(levelToShowAtStartup);
            }
        }

        // Reports whether the popup flow was broken; the null check allows the callback to be left
        // unset.
        if (StartupFlowFinished != null) StartupFlowFinished(MapPopupManager.Instance.popupResult.flowBroken);
    }

    protected override LevelDatabaseCollection LevelDatabaseCollection
    {
        get { return ManagerRepository.Get<LevelDatabaseCollection>(); }
    }

    protected override MapStreamerCollection MapStreamerCollection
    {
        get { return ManagerRepository.Get<MapStreamerCollection>(); }
    }

    public void TryOpenLevel(LevelProxy level)
    {
        // Runs the attempt in a pooled fiber so the caller returns immediately.
        FiberCtrl.Pool.Run(TryOpenLevelCr(level));
    }

    protected IEnumerator TryOpenLevelCr(LevelProxy level)
    {
        // Try opening only an unlocked level
        if (level.Index > MainProgressionManager.Instance.GetFarthestUnlockedLevelProxy().Index)
        {
            yield break;
        }

        if (InventoryManager.Instance.Lives <= 0)
        {
            var vs = UIViewManager.Instance.ShowView<NoMoreLivesView>();
            yield return vs.WaitForClose();
        }

        // Lives are checked again because the player may have gained lives while the no-more-lives
        // view was open.
        if (InventoryManager.Instance.Lives > 0)
        {
            // A gate opens the gate view only when it is the current gate; level metadata of any
            // other type starts nothing.
            if (level.LevelMetaData is GateMetaData)
            {
                if (GateManager.Instance.GetCurrentGate() == level)
                {
                    UIViewManager.Instance.ShowView<GateView>();
                }
            }
            else if (level.LevelMetaData is NormalLevelMetaData)
            {
                if (level.Index > 0)
                {
                    Flow.Start(new NormalLevelFlow(level, false));
                }
                else
                {
                    Flow.Start(new NormalLevelFlow(level, false));
                }
            }
        }
    }

    private void UserSettingsSyncedHandler(UserSettingsManager mgr)
    {
        RefreshMap();
        // Caches the farthest unlocked level in levelToFocus, which the camera uses unless a
        // startup level is set.
        levelToFocus = MainProgressionManager.Instance.GetFarthestUnlockedLevelProxy();
        mapStreamer.FocusCameraOnLevel((levelToShowAtStartup.IsValid) ? levelToShowAtStartup.Index : levelToFocus.Index);
        RespawnLevelRushPresents();
    }

    private void RespawnLevelRushPresents()
    {
        ((LevelRushManagerProvider)LevelRushManager.Provider).DestroyAllPresents();

        LevelRushManager.SpawnPresentsIfNeeded();
    }

    /// <summary>
    /// Runs on a new session; the startup sequence restarts only when this view or the map buttons
    /// view is on top and the previous startup fiber has ended. In every other case the popup
    /// manager consumes the new session instead.
    /// </summary>
    private void TryStartStartupSequence()
    {
        // Do not run startup sequence until we are in some state that can handle it nicely
        if (UIViewManager.Instance.TopLayer.View == this
            || UIViewManager.Instance.TopLayer.View == UIViewManager.Instance.FindView<MainMapButtonsView>())
        {
            if (startupSequenceFiber.IsTerminated)
            {
                RunStartupSequence();
                return;
            }
        }

        MapPopupManager.Instance.ConsumeNewSession();
    }

    protected override LevelProxy FarthestUnlockedLevel {
        get { return MainProgressionManager.Instance.GetFarthestUnlockedLevelProxy(); }
    }

    protected override LevelProxy FarthestCompletedLevel {
        get { return MainProgressionManager.Instance.GetFarthestCompletedLevelProxy(); }
    }

    protected override void OnAndroidBackButton()
    {
        // Shows the quit prompt in a pooled fiber rather than quitting at once.
        FiberCtrl.Pool.Run(AskToQuit());
    }

    IEnumerator AskToQuit()
    {
        var vs = UIViewManager.Instance.ShowView<MessageBoxView>(L.Get("Quit Game"),L.Get("Do you want to quit playing Valvavan Food Truck?"), L.Get("Quit"), L.Get("Cancel"));
        yield return vs.WaitForClose();

        // ButtonA is the first button, labelled as quit; cancelling or any other close leaves the
        // game running.
        if (vs.ClosingResult == MessageBoxView.ResultCode.ButtonA)
        {
            Application.Quit();
        }
    }

    protected override UIViewManager.UIViewState ShowNoMoreLivesView()
    {
        return UIViewManager.Instance.ShowView<NoMoreLivesView>();
    }

    protected override System.Collections.IEnumerator ShowCrossPromotionView()
    {
        yield return CrossPromotionManager.Instance.ShowPopup(false, (VelviNia.Foundation.AdGroupContext)"OutOfLives");
    }

    protected override UIViewManager.UIViewState ShowMapButtonView()
    {
        return UIViewManager.Instance.ShowView<MainMapButtonsView>();
    }

    /// <see cref="MapStreamer.IDataProvider.GetMapStreamerDataProvider"/>
    /// This can be removed when the inherited class MapStreamer.IDataProvider has been removed.
    protected override MapStreamer.IDataProvider GetMapStreamerDataProvider
    {
        get
        {
            return this;
        }
    }

    /// <see cref="MapStreamer.IDataProvider.GetMapAvatarDataRetriever"/>
    /// This can be removed when the inherited class MapStreamer.IDataProvider has been removed.
    protected override MapAvatarController.IDataRetriever GetMapAvatarDataRetriever()
    {
        // The level-index lambda is evaluated on each call, so the retriever always sees current
        // progression rather than a snapshot.
        return new MapAvatarControllerDataRetriever(
            mapStreamer,
            () =>
            {
                return MainProgressionManager.Instance.GetFarthestUnlockedLevelIndex();
            },
            true
        );
    }

    protected void HandleFacebookLogin()
    {
        // Defers the refresh until the next settings sync, whose handler then unsubscribes itself.
        UserSettingsManager.Instance.SettingsSynced += RefreshPositionAfterLoginSync;
    }

    public override void UpdateAll()
    {
        // Extends the base refresh with the player avatar location and the crates; triggered by
        // cached cloud score changes and after a login sync.
        base.UpdateAll();

        playerAvatarMapLocation.UpdatePlayerAvatar();
        MapCrateController.RefreshMapCrates(false);
    }

    private void RefreshPositionAfterLoginSync(UserSettingsManager userSettingsManager)
    {
        // Unsubscribing first makes this handler run once per login.
        UserSettingsManager.Instance.SettingsSynced -= RefreshPositionAfterLoginSync;

        if (!ReferenceEquals(gameObject, null))
        {
            OnFacebookLoginSync();
            UpdateAll();
            RefocusCamera();
        }
    }

    public int MaxAvailableLevel { get { return MainProgressionManager.Instance.MaxAvailableLevel; } }
}
