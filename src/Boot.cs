/*
 * Boots the game as a fiber coroutine. RegisterManagers locks the screen to portrait and creates
 * the UI view manager, then RegisterManagersInternal builds and registers the game's managers in
 * dependency order, passing instances made earlier into later constructors. Subclasses supply the
 * loading hooks: LoadingStarted runs first, LoadingProgress runs once per progress step, and
 * LoadingCompleted is handed to the fiber as an exit action. The static helpers below are
 * callbacks given to those managers: default settings, shop purchases, Facebook request filtering
 * and success events, and crash data. The steps share global state through
 * RequestControl.isRequestsBlocked, the Screen settings and the ManagerRepository statics.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Fibers;
using FyberPlugin;
using P31.Challenge.Logging;
using Synetro;
using Synetro.XperiaGamesClub;
using VelviNia.AgeInfo;
using VelviNia.FacebookExtras;
using VelviNia.Fyber;
using VelviNia.Foundation;
using VelviNia.LiveVersion;
using VelviNia.PuzzleGame.MainLevels;
using VelviNia.SynetroCloud;
using VelviNia.SynetroCloud.AssetBundles;
using VelviNia.UserSupport;
using UnityEngine;

/// <summary>
/// Base class for booting into a game.
/// </summary>
public abstract class Boot : BootBase
{
	protected abstract IEnumerator LoadingStarted();

	protected abstract void LoadingProgress();

	protected abstract void LoadingCompleted();

	protected override IEnumerator RegisterManagers(ManagerRepository repository, IApplicationLifeCycleEvents applicationLifeCycleEvents)
	{
		// Only portrait is allowed while loading; BootFlow turns landscape back on once the first
		// level is completed.
		ForcePortraitOrientation();

		// This is created before the loading hooks run, because BootNormal.LoadingStarted shows
		// its LoadingView through UIViewManager.Instance.
		UIViewManager.CreateInstance(L.Get);

		yield return RegisterManagersInternal(repository, applicationLifeCycleEvents);
	}

	protected override void BootCompleted()
	{
	}

	/// <summary>
	/// Known bool at 'boot time': Should this game boot instantly?
	/// </summary>
	protected virtual bool LoadInstantly
	{
		// Subclasses override this; the base value of false keeps the per-step frame yield in
		// ShowProgress.
		get { return false; }
	}

	/// <summary>
	/// RegisterManagersInternal yields this method, so the fiber iterates it in place.
	/// LoadingProgress runs before the optional yield, so the bar already shows the new step when
	/// the frame is given up.
	/// </summary>
	private IEnumerator ShowProgress()
	{
		LoadingProgress();

		if (!LoadInstantly)
		{
			yield return null;
		}
	}

	private IEnumerator RegisterManagersInternal(ManagerRepository repository, IApplicationLifeCycleEvents applicationLifeCycleEvents)
	{
		// This must finish before the first ShowProgress, because BootNormal's LoadingProgress
		// reads the loadingView field that LoadingStarted assigns.
		yield return LoadingStarted();
		repository.Register(AudioManager.CreateInstance());
		// LoadingCompleted is yielded inside Fiber.OnExit rather than called here. In BootNormal,
		// the final bar fill and the start of BootFlow are therefore left to the fiber's exit
		// handling, not to the last line of this method.
		yield return new Fiber.OnExit(LoadingCompleted);

		Stopwatch stopwatch = new Stopwatch();
		stopwatch.Start();

		Application.targetFrameRate = 60;

		// avoid auto screen sleep
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// Disable multi touch for now
		Input.multiTouchEnabled = false;

		SoundDefinition.Mode = SoundDefinition.PitchMode.Tonal;

		RegisterTouchConsole();

		// Boot as early as possible
		HockeySDKCommon.init(ConstructCrashData);

		// Each ShowProgress call advances the bar by one step and, unless LoadInstantly is true,
		// yields a frame so the bar can redraw. BootNormal divides by 31 steps, one per call here,
		// so adding or removing calls here must change that count.
		yield return ShowProgress();
		AndroidRotationLockHelper.Initialize();
		yield return ShowProgress();
		var gameEventManager = repository.Register(GameEventManager.CreateInstance());
		yield return ShowProgress();
		PuzzleGame.Initialize<PuzzleGameImplementation>();

		yield return ShowProgress();
		repository.Register(FTUEManager.CreateInstance());

		yield return ShowProgress();

		// Initialize order here is important!!

		//IMPORTANT: Call before FacebookClient since graphapiversion is set there via setupfacebook otherwise
		var facebookClient = repository.Register(new FacebookClient(Constants.FACEBOOK_APP_ID, Constants.FACEBOOK_APP_NAMESPACE, Constants.FACEBOOK_URL_SUFFIX, Constants.FACEBOOK_OPENGRAPH_VERSION));

		yield return ShowProgress();

		// CloudClient takes the Facebook client, which is why Facebook is registered first;
		// ConfigurationManager below then takes the cloud client.
		var cloudClient = repository.Register(new CloudClient(facebookClient, new RequestMetaDataProviderRegistry()));

		yield return ShowProgress();

		repository.Register(new FacebookLoginManager(new FacebookUtilsProvider()));
		var configurationManager = repository.Register(new ConfigurationManager(cloudClient));
		var gameSessionManager = repository.Register(GameSessionManager.CreateInstance(new GameSessionManagerProvider()));
		var mapPopupManager = repository.Register(MapPopupManager.CreateInstance(gameSessionManager));
		
		yield return ShowProgress();

		// Must be constructed before the assets are loaded, since the AssetBundle system will require it
		var inventoryManager = repository.Register(Synetro.InventoryManager.CreateInstance());
		// Analytics needs both the cloud client and the configuration manager, so it cannot move
		// above either of them.
		var analytics = repository.Register(new Analytics(cloudClient, configurationManager));

		repository.Register(new AgeInfoManager(UIViewManager.Instance, SynetroAnalytics.Instance, new AgeInfoManagerProvider()));

		yield return ShowProgress();

		// The lambda reads RequestControl.isRequestsBlocked each time it is invoked, so the asset
		// system sees the block state at that moment rather than a value captured now.
		// FacebookRequestManager and CloudSynchronizer are given the same pattern.
		var assetBundleSystem = AssetBundleSystemBuilder.Build(cloudClient, SynetroAnalytics.Instance, () => RequestControl.isRequestsBlocked);
		repository.Register(assetBundleSystem);

		yield return ShowProgress();

		// DefaultSettingsHandler is handed over as a callback; it reads ConfigurationManager,
		// which is registered above.
		var userSettingsManager = repository.Register(
			UserSettingsManager.CreateInstance(Constants.USER_SETTINGS_DATA_VERSION, cloudClient, DefaultSettingsHandler)
		);

		yield return ShowProgress();

		// Both collections share the bundle manager from the asset system built above.
		var levelDatabaseCollection = repository.Register(new LevelDatabaseCollection(assetBundleSystem.assetBundleManager, SynetroAnalytics.Instance));
		var mapStreamerCollection = repository.Register(new MapStreamerCollection(assetBundleSystem.assetBundleManager, SynetroAnalytics.Instance));

		yield return ShowProgress();

		repository.Register(EffectPool.CreateInstance());

		var gateManager = repository.Register(GateManager.CreateInstance(new GateManagerHelper()));

		yield return ShowProgress();

		var inAppPurchaseManager = repository.Register(new InAppPurchaseManager(new DialogViewProvider(), facebookClient, cloudClient, configurationManager));
		// The purchase manager is fetched back through the static ManagerRepository.Get, which
		// relies on the Register call on the line above having run.
		var shopManager = repository.Register(ShopManager.CreateInstance(new ShopManagerInterface(), ManagerRepository.Get<InAppPurchaseManager>()));
		// The handler is subscribed once here, and HandleShopItemBought reacts only to the VIP
		// item type.
		shopManager.ShopItemBought += HandleShopItemBought;

		yield return ShowProgress();

		var timeStampManager = repository.Register(new TimeStampManager());

		var livesManager = repository.Register(LivesManager.CreateInstance());
		livesManager.InitRegeneratingItemTimer();

		var leaderboardManager = repository.Register(LeaderboardManager.CreateInstance(cloudClient));

		yield return ShowProgress();

		var oneSignalManager = repository.Register(new OneSignalManager(Constants.ONESIGNAL_APP_ID, Constants.GCM_SENDER_ID, cloudClient));
		repository.Register(new AskForNotificationManager(new AskForNotificationProvider()));

		yield return ShowProgress();

		repository.Register(BonusDropManager.CreateInstance());

		yield return ShowProgress();

		// This takes gateManager and levelDatabaseCollection, so it comes after both; AdManager
		// and LevelReleaseManager below take it in turn.
		var mainProgressionManager = repository.Register(MainProgressionManager.CreateInstance(
			gateManager,
			new MainProgressionProvider(),
			levelDatabaseCollection)
		);

		var rewardedVideoManager = repository.Register(new RewardedVideoManager(new MusicControlProvider()));
		// AdManager gathers seven dependencies, among them analytics, purchases, progression and
		// rewarded video, so it has to stay below all of them.
		var adManager = repository.Register(new AdManager(new AdManagerStateProvider(), cloudClient, configurationManager, analytics, inAppPurchaseManager, mainProgressionManager, rewardedVideoManager));

		var featureManager = repository.Register(VelviNia.FeatureManager.FeatureManager.CreateInstance(cloudClient, timeStampManager, analytics, adManager, new FeatureManagerProvider()));
		var levelReleaseManager = repository.Register(new LevelReleaseManager(featureManager, mainProgressionManager, new LevelReleaseManagerProvider()));

		// Level dash has some dependencies to the regular popup UI, so register it early
		VelviNia.PuzzleGames.LevelDash.LevelDashManager levelDashManager = InitializeLevelDash(featureManager, mapPopupManager, cloudClient, gameSessionManager, repository);


		repository.Register(new WatchVideoEarnLifeManager(adManager));

		repository.Register(
			new CrossPromotionManager(
				adManager,
				configurationManager,
				assetBundleSystem.assetBundleManager,
				assetBundleSystem.assetBundleDownloader
			)
		);

		repository.Register(new LocalizationManager(assetBundleSystem.assetBundleManager));

		yield return ShowProgress();
		var boosterManager = repository.Register(BoosterManager.CreateInstance());

		VelviNia.PuzzleGame.PiggyBank.PiggyBankManager piggyBankManager = InitializePiggyBank(
			mainProgressionManager, userSettingsManager, configurationManager, inventoryManager, shopManager,
			inAppPurchaseManager, UIViewManager.Instance, gameEventManager, boosterManager, mapPopupManager,
			repository);

		yield return ShowProgress();

		// Feature handlers are collected first and registered with the feature manager in one
		// call. Most are built inline and never put in the repository, so they are reachable only
		// through featureManager. levelReleaseManager and levelDashManager join the list as the
		// same instances created above.
		var handlers = new List<VelviNia.FeatureManager.Interfaces.IFeatureTypeHandler>
		{
			new LevelRushManager(featureManager, new LevelRushManagerProvider()),
			new SpecialOffersManager(
				new SpecialOfferManagerProvider(assetBundleSystem.assetBundleManager),
				inAppPurchaseManager,
				featureManager,
				mapPopupManager,
				UIViewManager.Instance,
				assetBundleSystem.assetBundleDownloader),
			new HardLevelsManager(featureManager, new HardLevelsProvider(), mainProgressionManager),
			new TreasureHuntManager(featureManager, new TreasureHuntProvider()),
			new VelviNia.PuzzleGames.StarTournament.StarTournamentManager(featureManager, new StarTournamentProvider(gameEventManager, gameSessionManager), cloudClient),
			new OneLifeChallengeManager(featureManager, new OneLifeChallengeProvider()),
			new VelviNia.PuzzleGame.HotStreak.HotStreakManager(featureManager, new HotStreakProvider()),
			levelReleaseManager,
			levelDashManager
		};

		var surveyManager = repository.Register(new SurveyManager(featureManager, mapPopupManager, new SurveyManagerProvider()));
		// The survey handlers come from the survey manager, so it must be constructed before the
		// array is handed over.
		handlers.AddRange(surveyManager.GetSurveyHandlers());

		featureManager.RegisterFeatureHandlers(handlers.ToArray());

		yield return ShowProgress();

		repository.Register(new MapAssetBundleManager(assetBundleSystem.assetBundleManager, assetBundleSystem.assetBundleDownloader));
		repository.Register(new GameStatsManager());

		yield return ShowProgress();

		repository.Register(DailyQuestManager.CreateInstance(new DailyQuestManagerProvider(), levelDatabaseCollection));
		repository.Register(new SendLivesAtStartManager());
		// PruneFilter and SuccessfulFacebookRequestSent are static callbacks defined below, and
		// the lambda rechecks the request block on each call.
		repository.Register(new FacebookRequestManager(cloudClient, facebookClient, () => RequestControl.isRequestsBlocked, SuccessfulFacebookRequestSent, new FacebookRequestProvider(), PruneFilter));
		yield return ShowProgress();

		repository.Register(VipManager.CreateInstance());

		repository.Register(LikeUsManager.CreateInstance(mainProgressionManager));

		yield return ShowProgress();

		repository.Register(new FacebookNotificationManager());

		// The builder's result is not kept; it is built with the life-cycle events passed into
		// RegisterManagers.
		LiveVersionSystemBuilder.Build(configurationManager, mapPopupManager, UIViewManager.Instance, applicationLifeCycleEvents);

		yield return ShowProgress();

		repository.Register(NotificationManager.CreateInstance(facebookClient));

		repository.Register(new AchievementsManager(gameEventManager, new AchievementsHelper()));


		yield return ShowProgress();

		var tournamentCloudManager = repository.Register(new TournamentCloudManager(cloudClient));
		// This reuses livesManager, the level database and map streamer collections, and the
		// TimeStampManager fetched back from the repository.
		var tournamentManager = repository.Register(TournamentManager.CreateInstance(new TournamentUI(), tournamentCloudManager, levelDatabaseCollection, mapStreamerCollection, ManagerRepository.Get<TimeStampManager>(), livesManager));

		var xperiaClubManager = repository.Register(new XperiaGamesClubManager());
		repository.Register(new XperiaGiftPopupManager(xperiaClubManager, new XperiaClubProvider()));

		yield return ShowProgress();

		repository.Register(MapCrateManager.CreateInstance());

		yield return ShowProgress();

		// The value InitializeUserSupportManager returns is registered here, and ReviewManager two
		// lines down takes that same instance.
		UserSupportManager userSupportManager = repository.Register(InitializeUserSupportManager(userSettingsManager, facebookClient, oneSignalManager, cloudClient, inAppPurchaseManager));
		repository.Register(UserCareManager.CreateInstance());
		repository.Register(new ReviewManager(configurationManager, userSupportManager));

		yield return ShowProgress();

		var userSettingsBackupManager = repository.Register(UserSettingsBackupManager.CreateInstance(new UserSettingsBackupManagerProvider(), cloudClient.CloudInterfaceInstance, ManagerRepository.Get<TimeStampManager>()));

		yield return ShowProgress();

		// AchievementsManager is registered above, so Get finds it; the handler is attached once
		// per boot.
		ManagerRepository.Get<AchievementsManager>().OnAchievementCompleted += AchievementsHelper.HandleMissionComplete;

		yield return ShowProgress();

		// This takes most of the earlier managers, which is why it sits near the end of the
		// sequence.
		repository.Register(new CloudSynchronizer(userSettingsManager, cloudClient, facebookClient, userSettingsBackupManager, configurationManager, assetBundleSystem.assetBundleManager, leaderboardManager, featureManager, () => RequestControl.isRequestsBlocked));

		yield return ShowProgress();

		RequestControl.isRequestsBlocked += false;

		InitializeRandomPortraitsList();

		stopwatch.Stop();

		// The synchronize task is started on the fiber pool rather than yielded, so this method
		// goes on to the sync point without waiting for it.
		FiberCtrl.Pool.Run(userSupportManager.Synchronize()); // Fall and forget - sync in background

		// Force level loading before initializing objects such as ActionQueue
		PuzzleGameImplementation.InvokeSyncPoint();
	}

	private static void RegisterTouchConsole()
	{
	}

	/// <summary>
	/// Fills default inventory counts: "Life" from LivesConfig's not-logged-in max lives and
	/// "TournamentLife" from TournamentConfig's regeneration max count. Each overwrites whatever
	/// that key held in the persisted state.
	/// </summary>
	private static void DefaultSettingsHandler(Synetro.UserSettingsManager mgr)
	{
		var data = mgr.GetSettings<Synetro.InventoryManager.PersistableState>();

		data.items["Life"] = ConfigurationManager.Get<LivesConfig>().NotLoggedInMaxlives;
		data.items["TournamentLife"] = ConfigurationManager.Get<TournamentConfig>().LifeRegenerationMaxCount;
	}

	/// <summary>
	/// Only the item type "ShopItemVip" marks a VIP subscription; any other item bought is ignored
	/// here.
	/// </summary>
	private static void HandleShopItemBought(ShopItem shopItem)
	{
		if (shopItem.Type == "ShopItemVip")
		{
			VipManager.Instance.UserBoughtVipSubscription();
		}
	}

	/// <summary>
	/// One LevelDashDataProvider is shared by the manager and its view controller. Only the view
	/// controller is registered in the repository; the manager is returned so Boot can add it to
	/// the feature handler list. Its four popups are registered with the map popup manager, and the
	/// end popup also gets the game session manager.
	/// </summary>
	private VelviNia.PuzzleGames.LevelDash.LevelDashManager InitializeLevelDash(VelviNia.FeatureManager.FeatureManager featureManager, MapPopupManager mapPopupManager, CloudClientBase cloudClient, GameSessionManager gameSessionManager, ManagerRepository repository)
	{
		var levelDashDataProvider = new LevelDashDataProvider();
		var levelDashManager = new VelviNia.PuzzleGames.LevelDash.LevelDashManager(featureManager, cloudClient, levelDashDataProvider);
		var levelDashViewController = repository.Register(
			new VelviNia.PuzzleGames.LevelDash.LevelDashViewController(
				levelDashManager,
				levelDashDataProvider,
				new LevelDashViewProvider()));

		mapPopupManager.RegisterPopupObject(new VelviNia.PuzzleGames.LevelDash.Popups.LevelDashStartPopup(levelDashManager, levelDashViewController));
		mapPopupManager.RegisterPopupObject(new VelviNia.PuzzleGames.LevelDash.Popups.LevelDashStartSessionPopup(levelDashManager, levelDashViewController));
		mapPopupManager.RegisterPopupObject(new VelviNia.PuzzleGames.LevelDash.Popups.LevelDashEndPopup(levelDashManager, levelDashViewController, gameSessionManager));
		mapPopupManager.RegisterPopupObject(new VelviNia.PuzzleGames.LevelDash.Popups.LevelDashPreviousEndPopup(levelDashManager, levelDashViewController));
		return levelDashManager;
	}

	/// <summary>
	/// Bundles eight managers into a PiggyBankProvider, registers the piggy bank manager, and
	/// registers its free-open and tutorial popups with the map popup manager before returning it.
	/// </summary>
	private VelviNia.PuzzleGame.PiggyBank.PiggyBankManager InitializePiggyBank(MainProgressionManager mainProgressionManager, Synetro.UserSettingsManager userSettingsManager, ConfigurationManager configurationManager, Synetro.InventoryManager inventoryManager, ShopManager shopManager, InAppPurchaseManager inAppPurchaseManager, UIViewManager uiViewManager, GameEventManager gameEventManager, BoosterManager boosterManager, MapPopupManager mapPopupManager, ManagerRepository repository)
	{
		PiggyBankProvider piggyBankProvider = new PiggyBankProvider(userSettingsManager, configurationManager, inventoryManager, shopManager, inAppPurchaseManager, uiViewManager, gameEventManager, boosterManager);
		var piggyBankManager = repository.Register(new VelviNia.PuzzleGame.PiggyBank.PiggyBankManager(mainProgressionManager, piggyBankProvider, uiViewManager, shopManager, inAppPurchaseManager));

		mapPopupManager.RegisterPopupObject(new VelviNia.PuzzleGame.PiggyBank.Popups.PiggyBankFreeOpenPopup(piggyBankManager));
		mapPopupManager.RegisterPopupObject(new VelviNia.PuzzleGame.PiggyBank.Popups.PiggyBankTutorialPopup(piggyBankManager));
		return piggyBankManager;
	}

	/// <summary>
	/// Builds the metadata provider from user settings plus a new attachments listener, then
	/// returns what UserSupportSystem.Initialize gives; the caller registers the result.
	/// </summary>
	private VelviNia.UserSupport.UserSupportManager InitializeUserSupportManager(Synetro.UserSettingsManager userSettingsManager, FacebookClient facebookClient, OneSignalManager oneSignalManager, CloudClientBase cloudClient, InAppPurchaseManagerBase inAppPurchaseManager)
	{
		var metaDataProvider = new ClientMessageMetaDataProvider(userSettingsManager);
		var attachmentsListener = new AttachmentsListener();
		return UserSupportSystem.Initialize(attachmentsListener, facebookClient, oneSignalManager,
		metaDataProvider, cloudClient, inAppPurchaseManager);
	}

	/// <summary>
	/// Returns true when GateManager is missing, the request is null, or the type is anything other
	/// than "key". For a "key" request it returns false when the player is not on a gate; otherwise
	/// it returns true only if the sender has not already given a gate key. For example, a key from
	/// a sender already recorded as a giver, while the player is on a gate, gives false.
	/// </summary>
	private static bool PruneFilter(FacebookRequestData request)
	{
		// This is checked first because the key branch below dereferences GateManager.Instance.
		if (GateManager.Instance == null)
		{
			return true;
		}

		if (request == null)
		{
			return true;
		}

		if (request.RequestType == "key")
		{
			if (!GateManager.Instance.PlayerOnGate)
			{
				return false;
			}

			return !GateManager.Instance.IsUserAlreadyAGateKeyGiver(request.RequestSenderFacebookId);
		}

		return true;
	}

	/// <summary>
	/// Maps each request data subclass to its game event; the tournament life event also passes 1,
	/// and data of any other type emits nothing.
	/// </summary>
	private static void SuccessfulFacebookRequestSent(FacebookRequestData data)
	{
		if (data is FacebookKeyRequestData)
		{
			GameEventManager.Instance.Emit(GameEventType.KeySent, data);
		}
		else if (data is FacebookLifeRequestData)
		{
			GameEventManager.Instance.Emit(GameEventType.LifeSent, data);
		}
		else if (data is FacebookTournamentLifeRequestData)
		{
			GameEventManager.Instance.Emit(GameEventType.TournamentLifeSent, data, 1);
		}
	}

	/// <summary>
	/// Adds up to three debug sections, skipping any that are null, and serializes the table to
	/// JSON; with none present the result is the JSON of an empty table.
	/// LevelSession.ConsumeDebugData is called on every build.
	/// </summary>
	private static string ConstructCrashData()
	{
		Hashtable crashData = new Hashtable();

		if (NinjaUIDebugData.DebugData != null)
		{
			crashData["NinjaUIDebugData"] = NinjaUIDebugData.DebugData;
		}

		Hashtable levelSessionDebugData = LevelSession.ConsumeDebugData();
		if (levelSessionDebugData != null)
		{
			crashData["LevelSession"] = levelSessionDebugData;
		}

		if (BoardStateLogger.CrashData != null)
		{
			crashData["BoardStateLogger"] = BoardStateLogger.CrashData;
		}

		return crashData.toJson();
	}

	protected override void RegisterCloudSynchronizables()
	{
	}

	/// <summary>
	/// Loads portrait-0 to portrait-2 from Resources into a three-slot list. Unity's Resources.Load
	/// returns null for a missing asset, so the list can hold null entries.
	/// </summary>
	private void InitializeRandomPortraitsList()
	{
		var list = new List<Texture2D>(3);

		for (int i = 0; i < 3; i++)
		{
			var portrait = Resources.Load<Texture2D>(string.Format("portrait-{0}", i));
			list.Add(portrait);
		}

		RandomHelper.PortraitList = list;
	}

	/// <summary>
	/// Allows both portrait rotations and disables landscape; with AutoRotation set, Unity rotates
	/// only among the enabled orientations.
	/// </summary>
	private void ForcePortraitOrientation()
	{
		Screen.autorotateToPortrait = true;
		Screen.autorotateToPortraitUpsideDown = true;
		Screen.autorotateToLandscapeLeft = false;
		Screen.autorotateToLandscapeRight = false;
		Screen.orientation = ScreenOrientation.AutoRotation;
	}
}
