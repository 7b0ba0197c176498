/*
 * Runs a main-map level. It sets the level analytics context, optionally shows the start view,
 * plays the level through the shared loop, and returns to the main map focused on the next level.
 * Its completion callback saves the score, submits it to the leaderboard, advances the hot streak
 * on a first completion and may emit a highscore event. Once the game view's UI is ready, any
 * active hot streak tier bonus is run as a booster.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using VelviNia.FeatureManager;
using VelviNia.PuzzleGame.HotStreak;
using VelviNia.PuzzleGame.MainLevels;
using VelviNia;
using Zenject;


public class NormalLevelFlow : LevelFlowBase
{
    /// <summary>
    /// When set, the start view is skipped and the level starts with a default LevelStartResult.
    /// </summary>
    private bool skipStartView;

    public NormalLevelFlow(LevelProxy levelProxy, bool skipStartView = false)
      : base(levelProxy)
    {
        this.skipStartView = skipStartView;
    }

    private HotStreakManager HotStreakManager
    {
        get
        {
            return FeatureManager.GetFeatureHandler<HotStreakManager>();
        }
    }

    public override string LevelType
    {
        get
        {
            return LEVEL_TYPE_NORMAL;
        }
    }

    /// <summary>
    /// Subclasses can override this to suppress the level-completed view.
    /// </summary>
    protected virtual bool ShouldShowResultScreen
    {
        get
        {
            return true;
        }
    }

    protected override IEnumerator Logic()
    {
        string contextName = "Level";
        // Registered before anything else, so the sub context and mission context are cleaned up
        // on every exit, including the early breaks below.
        yield return new Fibers.Fiber.OnExit(() =>
        {
            Analytics.Instance.RemoveSubContext(contextName);
            Analytics.Instance.InvalidateMissionContext();
        });
        Analytics.Instance.UpdateMissioncontext(levelToPlay, null);
        Analytics.Instance.SetMasterContext(Analytics.MasterContext.Main);
        Analytics.Instance.AddSubContext(contextName);
        LevelStartResult result = null;
        if (!skipStartView)
        {
            // An invalid level ends the flow only on the start-view path; with skipStartView set,
            // play begins directly.
            if (!levelToPlay.IsValid)
                yield break;
            yield return FlowHelper.WaitForLevelStartView(levelToPlay, (LevelStartResult startResult) =>
            {
                result = startResult;
            });
            if (!result.wantToPlay)
                yield break;
        }
        else
        {
            result = new LevelStartResult();
        }
        LevelSession playedSession = null;
        LevelProxy nextLevelToPlay = LevelProxy.Invalid;
        // The boosters chosen in the start view are copied into a new list before being handed to
        // the session.
        List<LevelFlowBase.SelectedBooster> pregameBoosters = new List<LevelFlowBase.SelectedBooster>(result.selectedBoosters);
        yield return FlowHelper.WaitForLevelPlayed(
            levelToPlay, LevelType, pregameBoosters, (LevelSession session, LevelProxy nextLevel) => {
                playedSession = session;
                nextLevelToPlay = nextLevel;
            },
            ShouldShowResultScreen,
            (session) =>
            {
                levelToPlay.SaveSessionAccomplishment(session.Points, false);
                LeaderboardManager.Instance.SubmitScore(session.Points, session.Level.Index);
                if (session.FirstTimeCompleted)
                    HotStreakManager.IncreaseProgress(session.Level.HumanNumber);
                int levelIndex = session.Level.Index;
                // The highscore event fires only when the level has at least two leaderboard
                // scores and the player holds first place, for example 3 scores with placement 1.
                if (LeaderboardManager.Instance.GetNumberOfScores(levelIndex) >= 2 && LeaderboardManager.Instance.GetPlacement(levelIndex) == 1)
#pragma warning disable CS0612
                    GameEventManager.Instance.Emit(GameEventType.HighscoreInLevel, levelIndex);
#pragma warning restore CS0612
            }, 
            true,
            OnGameViewUIReady);
        LevelRushManager levelRushManager = FeatureManager.GetFeatureHandler<LevelRushManager>();
        levelRushManager.RefreshPlayerProgress();
        bool showProgression = playedSession.FirstTimeCompleted;
        LevelProxy farthestUnlocked = MainProgressionManager.Instance.GetFarthestUnlockedLevelProxy();
        // Playing at or beyond the farthest unlocked level sends the map to that farthest level
        // with no progression animation. Replaying an earlier level keeps the computed next level
        // and shows progression only on a first completion.
        if (levelToPlay.Index >= farthestUnlocked.Index)
        {
            nextLevelToPlay = farthestUnlocked;
            showProgression = false;
        }
        var initData = new MapViewBase.MapViewInitData
        {
            didProgress = showProgression,
            levelToShowAtStartup = nextLevelToPlay,
            levelToFocus = nextLevelToPlay,
            lastLevelPlayedType = LEVEL_TYPE_NORMAL
        };
        UIViewManager.Instance.FadeAndSwitchView<MainMapView>(initData);
    }

    private IEnumerator OnGameViewUIReady(GameLogic gameLogic) {
        // With no tier bonus, the hook returns at once and play starts without the hot streak
        // booster.
        if (HotStreakManager.CurrentTierBonus.Count == 0)
            yield break;
        HotStreakRewards hotStreakBooster = new HotStreakRewards(HotStreakManager);
        yield return gameLogic.BoosterRunner.RunBooster(hotStreakBooster, false);
    }
}
