/*
 * Runs the tournament map screen and acts as the map streamer's data provider and the tournament
 * logic's flow provider. ViewLoad takes an optional level to open and hooks dot clicks,
 * ViewWillAppear sets up the streamer and avatars, and ViewDidAppear starts the startup sequence
 * on a fiber. That sequence runs the manager's start flow, then either returns to the main map or
 * listens for the tournament's end and opens a level. A tournament end re-runs the startup after
 * the manager's end flow. ShowReward reads the rank that ShowTournamentEnded stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Fibers;
using Synetro;
using VelviNia.Foundation;
using VelviNia.InventoryV2.Inventory;
using UnityEngine;

public class TournamentMapView : UIView, MapStreamer.IDataProvider, TournamentLogic.IFlowProvider
{
	/// <summary>
	/// Assigned in ViewWillAppear from a component on this object, so Refresh and the startup
	/// sequence rely on ViewWillAppear having run first.
	/// </summary>
	public MapAvatarController Avatars { get; private set; }

	[SerializeField] private MapStreamer mapStreamer;
	[SerializeField] private UIScrollablePanel scrollPanel;

	/// <summary>
	/// One fiber runs both the startup sequence and the end sequence.
	/// </summary>
	private Fiber startupFiber = new Fiber();
	/// <summary>
	/// Invalid means open the highest unlocked level instead of a specific one.
	/// </summary>
	private LevelProxy levelToShow;
	/// <summary>
	/// Written by ShowTournamentEnded and read by ShowReward.
	/// </summary>
	private TournamentRank tournamentEndRank;

	private TournamentManager Manager { get { return TournamentManager.Instance; } }

	/// <summary>
	/// The streamer gets no level cap from this map; locking is enforced in TryStartDot through
	/// IsLevelUnlocked.
	/// </summary>
	int MapStreamer.IDataProvider.MaxAvailableLevel { get { return int.MaxValue; } }

	protected override void ViewLoad(object[] parameters)
	{
		this.mapStreamer.MapDotClicked += this.MapStreamer_MapDotClicked;

		// With no parameters the level stays Invalid; a first parameter that is not a LevelProxy
		// makes the cast throw.
		this.levelToShow = parameters.Length > 0 ? (LevelProxy)parameters[0] : LevelProxy.Invalid;
	}

	protected override void ViewWillAppear()
	{
		AudioManager.Instance.SetMusic(SingletonAsset<SoundDatabase>.Instance.MapMusic, true);

		this.mapStreamer.Initialize((MapIdentifier)"Tournament",
			                      ManagerRepository.Get<MapStreamerCollection>(), this, null);

		this.Avatars = this.GetComponent<MapAvatarController>();
		this.Avatars.Initialize(new TournamentAvatarControllerDataRetriever(this.mapStreamer));
		this.Avatars.UpdateAllAvatars();

		Analytics.Instance.SetMasterContext(Analytics.MasterContext.Tournament);
	}

	protected override void ViewDidAppear()
	{
		this.startupFiber.Start(this.StartupSequence());
	}

	private IEnumerator StartupSequence()
	{
		bool bail = false;
		// The flow reports success through the callback, and a failure sends the player back to
		// the main map.
		yield return this.Manager.StartFlow(this, didSucceed => bail = !didSucceed);
		if (bail)
		{
			UIViewManager.Instance.FadeAndSwitchView<MainMapView>();
		}
		else
		{
			// The handler is attached only after a successful flow, once however often this runs, and
			// is detached in ViewWillDisappear.
			this.Manager.Cloud.TournamentEndedEvent -= this.TournamentEndedHandler;
			this.Manager.Cloud.TournamentEndedEvent += this.TournamentEndedHandler;

			UIViewManager.Instance.ShowView<TournamentViewButtons>();

			this.Refresh();

			if (!this.levelToShow.IsValid)
			{
				var highestUnlockedLevel = this.Manager.GetHighestUnlockedLevel();
				// A level is opened only while one is left to play: with 10 available levels and a
				// highest unlocked level of 10, 10 < 10 fails and no level starts.
				if (highestUnlockedLevel < this.Manager.GetLevelDatabase().NumberOfAvailableLevels)
				{
					this.TryStartDot(highestUnlockedLevel);
				}
			}
			else
			{
				this.TryStartDot(this.levelToShow.Index);
			}
		}
	}

	protected override void ViewWillDisappear()
	{
		this.Manager.Cloud.TournamentEndedEvent -= this.TournamentEndedHandler;
	}

	public void Refresh()
	{
		this.mapStreamer.ForceRespawn();
		this.Avatars.UpdateAllAvatars();
	}

	private void TournamentEndedHandler()
	{
		// The end sequence starts only when no flow is running; otherwise this event does nothing.
		if (Flow.Current == null)
		{
			this.startupFiber.Start(this.EndSequence());
		}
	}

	/// <summary>
	/// After the ending flow, the startup sequence runs again so the player can join the next
	/// round, without the level the map was opened with: it opens the new round's highest unlocked
	/// level.
	/// </summary>
	private IEnumerator EndSequence()
	{
		yield return this.Manager.EndFlow(this);
		this.levelToShow = LevelProxy.Invalid;
		yield return this.StartupSequence();
	}

	private void MapStreamer_MapDotClicked(MapDotBase obj)
	{
		var clickedDot = obj as TournamentDot;
		this.TryStartDot(clickedDot.LevelId);
	}

	private bool IsLevelUnlocked(LevelProxy level)
	{
		// Unlocked means an index at most the highest unlocked one: with a highest of 4, index 4
		// passes and 5 is refused.
		return level.Index <= this.Manager.GetHighestUnlockedLevel();
	}

	/// <summary>
	/// The checks run in order: tournament active, then lives, then unlock state. So with no lives
	/// the no-lives view appears even for a locked dot.
	/// </summary>
	private void TryStartDot(int dotId)
	{
		if (!this.Manager.Cloud.TournamentActive)
		{
			return;
		}

		if (this.Manager.Lives <= 0)
		{
			UIViewManager.Instance.ShowView<NoMoreLivesView>(true);
			return;
		}

		LevelProxy level = this.Manager.GetLevelFromDotId(dotId);
		if (!this.IsLevelUnlocked(level))
		{
			return;
		}

		Flow.Start(new TournamentLevelFlow(level));
	}

	private const float RankingAnimationDuration = 750f;

	IEnumerator TournamentLogic.IFlowProvider.ShowTournamentEnded()
	{
		// Every other view is closed first so the ended view is shown over the map alone.
		UIViewManager.Instance.CloseAll(this);
		var tournamentEndedView = UIViewManager.Instance.ShowView<TournamentEndedView>();
		yield return tournamentEndedView.WaitForClose();

		UICamera.DisableInput();
		yield return new Fiber.OnExit(UICamera.EnableInput);

		var vs = UIViewManager.Instance.ShowView<TournamentLeaderboardView>(true);

		// Before the animation, we want to hide the title, because it shows that we are in
		// the prize ranking and not the actual player leaderboards.
		TournamentLeaderboardView leaderboardView = vs.View;
		leaderboardView.Title.gameObject.SetActive(false);

		yield return leaderboardView.AnimateFocusOfPlayer(RankingAnimationDuration);
		yield return FiberHelper.Wait(0.3f);

		vs.View.Close(0);

		UICamera.EnableInput();
		yield return new Fiber.OnExit(delegate { });

		// Stash end rank for use when showing reward later.
		this.tournamentEndRank = this.Manager.GetCurrentRank();
	}

	IEnumerator TournamentLogic.IFlowProvider.JoinNewTournament()
	{
		// Show rank select view and wait for join.
		var selectVs = UIViewManager.Instance.ShowView<TournamentSelectView>();
		yield return selectVs.WaitForClose();

		// Show tutorial for tournament.
		if (this.Manager.Cloud.TournamentJoined)
		{
			var vs = UIViewManager.Instance.ShowView<TournamentTutorialView>
				 (SingletonAsset<TournamentSetup>.Instance.tutorialSteps);
			yield return vs.WaitForClose();
		}
	}

	IEnumerator TournamentLogic.IFlowProvider.ShowReward(TournamentPrizeConfig prizeGiven)
	{
		// Find out which place/tier/something you placed at.
		var rankPrizes = this.Manager.GetRewardsForTournamentRank(this.tournamentEndRank);
		// The tier is the position of the given prize in the prize list for the rank stored by
		// ShowTournamentEnded.
		var prizeTier = rankPrizes.Prizes.IndexOf(prizeGiven);

		UICamera.DisableInput();
		yield return new Fiber.OnExit(UICamera.EnableInput);

		var vs = UIViewManager.Instance.ShowView<TournamentInfoView>(this.tournamentEndRank);
		TournamentInfoView infoView = vs.View;
		yield return infoView.AnimateAvatar(prizeTier);
		vs.View.Close(0);

		UICamera.EnableInput();
		yield return new Fiber.OnExit(delegate { });

		// Without a debriefing message for this tier, the reward sequence ends after the avatar
		// animation.
		var message = SingletonAsset<TournamentSetup>.Instance.GetDebriefingMessage(prizeTier);
		if (message == null)
		{
			yield break;
		}

		// The tutorial view takes a list of steps, so the single message is wrapped in one.
		var list = new System.Collections.Generic.List<TournamentSetup.TutorialStep>();
		list.Add(message);

		var debriefingView = UIViewManager.Instance.ShowView<TournamentTutorialView>(list);
		yield return debriefingView.WaitForClose();
	}

	/// <summary>
	/// Feeds the avatar controller dot positions from the streamer, plus player data from the cloud
	/// client, VIP manager and tournament manager. Other players' avatars are turned off here.
	/// </summary>
	public class TournamentAvatarControllerDataRetriever : MapAvatarController.IDataRetriever, MapAvatar.IDataRetriever
	{
		private readonly MapStreamer mapStreamer;

		public TournamentAvatarControllerDataRetriever(MapStreamer mapStreamer)
		{
			this.mapStreamer = mapStreamer;
		}

		public Vector3 GetDotPosition(int dotIndex)
		{
			Vector3 dotPositionLocal;
			// The out value is returned whatever TryGetDotPosition reports.
			this.mapStreamer.TryGetDotPosition(dotIndex, out dotPositionLocal);

			return dotPositionLocal;
		}

		FacebookClient MapAvatar.IDataRetriever.FacebookClient
		{
			get { return ManagerRepository.Get<FacebookClient>(); }
		}

		List<MapAvatarController.IAvatarsInfoProvider> MapAvatarController.IDataRetriever.GetAvatarsList
		{
			get { return null; }
		}

		private CloudClient CloudClient
		{
			get { return ManagerRepository.Get<CloudClient>(); }
		}

		public bool IsPlayerVIP
		{
			get { return VipManager.Instance.UserIsVip(); }
		}

		string MapAvatar.IDataRetriever.GetCloudDeviceId
		{
			get
			{
				var cloudClient = ManagerRepository.Get<CloudClient>();
				// Without a valid device, the id is the empty string.
				return cloudClient.HasValidDevice ? cloudClient.CachedDevice.CloudId : string.Empty;
			}
		}

		public AnimationCurve GetMovementCurve
		{
			get { return SingletonAsset<MapVisualSettings>.Instance.avatarMoveCurve; }
		}

		public int GetFarthestUnlockedLevel
		{
			get { return TournamentManager.Instance.GetHighestUnlockedLevel(); }
		}

		public bool CanShowOtherAvatars
		{
			get { return false; }
		}

		public bool GetVIPStatusForCloudUser(CloudUser cloudUser)
		{
			if (cloudUser == null)
			{
				return false;
			}

			var userSettings = UserSettingsManager.GetFriend<PublicUserSettings>(cloudUser);
			// Friends with no public settings count as not VIP.
			return userSettings != null && userSettings.UserIsVip;
		}

		public Transform GetAvatarRoot
		{
			// The avatar root is the scroll root of the panel on the streamer's object.
			get { return mapStreamer.GetComponent<UIScrollablePanel>().ScrollRoot; }
		}

		public CloudUser GetCachedMe
		{
			get { return this.CloudClient.CachedMe; }
		}
	}
}
