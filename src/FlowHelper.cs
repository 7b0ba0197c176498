/*
 * Runs the shared play loop for one level inside a fiber. It creates a level session, handles the
 * loading screen and fades, and shows the game view. It then repeats play until the level is
 * completed or abandoned, or the player declines a retry. Results come back through callbacks:
 * whenDone receives the session and the next level to play, and onComplete runs on success. The
 * normal, gate and tournament flows call WaitForLevelStartView first, to learn whether the player
 * wants to play and which boosters were chosen, and then call WaitForLevelPlayed.
 */
using Fibers;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System;
using VelviNia.FeatureManager;
using VelviNia.PuzzleGame.HotStreak;
using VelviNia.PuzzleGame.MainLevels;
using VelviNia;
using VelviNia.Analytics.Runtime;
using VelviNia.Foundation;
using Zenject;
using UnityEngine;
using Tactile;


public static class FlowHelper
{
    public enum PostLevelAction
    {
        Exit,
        ReplayLevel,
        PlayNextLevel
    }

    /// <summary>
    /// Maps the post-level action to the level to load next. For example, PlayNextLevel on level 5
    /// gives level 5's NextLevel, ReplayLevel gives level 5 itself, and Exit gives
    /// LevelProxy.Invalid.
    /// </summary>
    public static LevelProxy GetNextLevelToPlay(LevelProxy levelPlayed, FlowHelper.PostLevelAction action)
    {
        switch (action)
        {
            case FlowHelper.PostLevelAction.PlayNextLevel:
                return levelPlayed.NextLevel;
            case FlowHelper.PostLevelAction.ReplayLevel:
                return levelPlayed;
            default:
                return LevelProxy.Invalid;
        }
    }

    public static IEnumerator WaitForLevelPlayed(LevelProxy level, string levelType, List<LevelFlowBase.SelectedBooster> pregameBoosters, Action<LevelSession, LevelProxy> whenDone, bool showResultView = true, Action<LevelSession> onComplete = null, bool showFailedView = true, Func<GameLogic, IEnumerator> onGameViewUIReady = null, bool disableAftermath = false)
    {
        RequestControl.isRequestsBlocked += true;
        LevelSession session = new LevelSession(level, levelType, pregameBoosters);
        session.Initialize();
        Analytics.Instance.LogLevelSessionCreated(session);
        // Yielding Fiber.OnExit hands the fiber a callback that ends the session when the fiber
        // exits.
        yield return new Fiber.OnExit(() => session.End());
        int farthestUnlockedLevelIndex = MainProgressionManager.Instance.GetFarthestUnlockedLevelIndex();
        // The loading screen is used only after the first level is unlocked and outside the FTUE.
        // Similar checks recur below for layering, timing and closing it.
        if (farthestUnlockedLevelIndex > 0 && !ManagerRepository.Get<FTUEManager>().IsRunning)
            UIViewManager.Instance.FadeAndSwitchView<LoadingScreenView>();
        yield return UIViewManager.Instance.WaitForFadeDown();
        yield return UIViewManager.Instance.WaitForFadeUp();
        GameView.GameParameters gameViewParameters = new GameView.GameParameters()
        {
            Session = session,
            ShowLevelResult = showResultView,
            PostLevelAction = FlowHelper.PostLevelAction.PlayNextLevel,
            OnGameViewUIReady = onGameViewUIReady,
            DisableAftermath = disableAftermath
        };
        Stopwatch loadingStopwatch = Stopwatch.StartNew();
        GameView view = UIViewManager.Instance.GetView<GameView>(gameViewParameters);
        // The game view is built paused behind the loading screen and resumed only after the
        // fades, so it stays paused while hidden.
        view.Pause();
        UIViewLayer gameViewLayer = UIViewManager.Instance.ObtainLayer(view);
        gameViewLayer.DoPreFade();
        LoadingScreenView loadingScreenView = UIViewManager.Instance.FindView<LoadingScreenView>();
        UIViewLayer loadingScreenViewLayer = UIViewManager.Instance.GetViewLayerWithView(loadingScreenView);
        if (!ManagerRepository.Get<FTUEManager>().IsRunning && farthestUnlockedLevelIndex > 0)
            UIViewManager.Instance.MoveLayerToTop(loadingScreenViewLayer);
        // On the very first level during the FTUE, the cinematic intro layer is kept on top
        // instead of the loading screen.
        if (farthestUnlockedLevelIndex == 0 && ManagerRepository.Get<FTUEManager>().IsRunning)
        {
            CinematicIntroView cinematicIntroView = UIViewManager.Instance.FindView<CinematicIntroView>();
            UIViewLayer cinematicIntroViewLayer = UIViewManager.Instance.GetViewLayerWithView(cinematicIntroView);
            UIViewManager.Instance.MoveLayerToTop(cinematicIntroViewLayer);
        }
        if (!ManagerRepository.Get<FTUEManager>().IsRunning && loadingScreenView != null)
        {
            int displaySeconds = loadingScreenView.GetDisplaySecondsForLevelProgress(PuzzleGame.PlayerState.FarthestUnlockedLevelHumanNumber);
            loadingStopwatch.Stop();
            // Waits out the rest of the loading screen's display time. For example, 5 display
            // seconds minus 1.2 seconds already spent loading minus a 0.5 second fade leaves a 3.3
            // second wait.
            yield return FiberHelper.Wait((float) (displaySeconds - loadingStopwatch.Elapsed.TotalSeconds - UIViewManager.defaultFadeDuration));
        }
        if (farthestUnlockedLevelIndex > 0 && !ManagerRepository.Get<FTUEManager>().IsRunning)
        {
            yield return UIViewManager.Instance.FadeCameraFrontFill(1f, 0.0f);
            loadingScreenView.Close();
        }
        if (farthestUnlockedLevelIndex > 0 && !ManagerRepository.Get<FTUEManager>().IsRunning)
            yield return UIViewManager.Instance.FadeCameraFrontFill(0.0f, 0.0f);
        view.Resume();
        gameViewLayer.DoPostFade();
        if (ManagerRepository.Get<FTUEManager>().IsRunning)
            ManagerRepository.Get<FTUEManager>().DisableGameplayCameras();
        bool playEnded = false;
        // PlayEnded sets a local flag that the loop below polls each frame, and the flag is reset
        // before every attempt.
        view.PlayEnded += () => playEnded = true;
        while (true)
        {
            GameEventManager.Instance.Emit(GameEventType.LevelStarted, level.Index);
            playEnded = false;
            while (!playEnded)
                yield return null;
            // A completed level with the result view enabled ends the loop once LevelCompletedView
            // closes. With showResultView false, completion falls through to the state check
            // below, which also breaks.
            if (session.State == LevelSession.SessionState.Completed && gameViewParameters.ShowLevelResult)
            {
                UIViewManager.UIViewStateGeneric<LevelCompletedView> levelCompletedView = UIViewManager.Instance.ShowView<LevelCompletedView>(session);
                GameEventManager.Instance.Emit(GameEventType.LevelCompleted, level.Index);
                yield return levelCompletedView.WaitForClose();
                break;
            }
            // A life is spent only when at least one move was made and the level wasn't completed.
            // With showFailedView false, the loop ends without spending one.
            if (session.MovesUsed > 0 && session.State != LevelSession.SessionState.Completed)
            {
                if (!showFailedView)
                {
                    break;
                }
                else
                {
                    LivesManager.Instance.UseLife();
                    if (session.Level.RootDatabase is MainLevelDatabase)
                        FeatureManager.GetFeatureHandler<HotStreakManager>().ResetProgress(session.Level.HumanNumber);
                }
            }
            // Any state other than Failed ends the loop, and one-life-challenge levels never offer
            // a retry.
            if (session.State != LevelSession.SessionState.Failed || levelType == "one-life-challenge")
                break;
            UIViewManager.UIViewStateGeneric<LevelFailedView> levelFailedView = UIViewManager.Instance.ShowView<LevelFailedView>();
            GameEventManager.Instance.Emit(GameEventType.LevelFailed, level.Index);
            // This polls the closing result instead of waiting for the close. Only ReplayLevel
            // continues the loop; any other choice ends it.
            while (levelFailedView.ClosingResult == null)
                yield return null;
            if ((FlowHelper.PostLevelAction) levelFailedView.ClosingResult != FlowHelper.PostLevelAction.ReplayLevel)
                break;
            // With no lives left, the no-more-lives view is shown. If lives are still zero after
            // it closes, the loop ends.
            if (InventoryManager.Instance.Lives <= 0)
            {
                UIViewManager.UIViewStateGeneric<NoMoreLivesView> noMoreLivesView = UIViewManager.Instance.ShowView<NoMoreLivesView>();
                yield return noMoreLivesView.WaitForClose();
            }
            if (InventoryManager.Instance.Lives > 0)
            {
                LevelFlowBase.LevelStartResult replayLevelResult = null;
                // The level is rebuilt after a 0.4 second delay while the level start view runs in
                // parallel. The retry goes ahead only if the player wants to play, and newly
                // chosen boosters replace the session's starting boosters.
                yield return FiberHelper.RunParallel(FiberHelper.RunDelayed(0.4f, () => view.RebuildLevel()), FlowHelper.WaitForLevelStartView(level, r => replayLevelResult = r));
                if (!replayLevelResult.wantToPlay)
                {
                    break;
                }
                else
                {
                    if (replayLevelResult.selectedBoosters != null)
                    {
                        session.StartingBoosters.Clear();
                        session.StartingBoosters.AddRange(replayLevelResult.selectedBoosters);
                    }
                    view.RestartLevel();
                }
            }
            else
                break;
        }
        RequestControl.isRequestsBlocked += false;
        // Completed and Failed sessions both take the PostLevelAction stored in the game view
        // parameters; any other state exits.
        PostLevelAction action = PostLevelAction.Exit;
        if (session.State == LevelSession.SessionState.Completed)
        {
            if (onComplete != null)
                onComplete(session);
            action = gameViewParameters.PostLevelAction;
        }
        else if (session.State == LevelSession.SessionState.Failed)
            action = gameViewParameters.PostLevelAction;
        // Every break out of the loop reaches this tail: the level end event, a scene-transition
        // interstitial request, a cloud sync, and then whenDone with the next level.
        GameEventManager.Instance.Emit(GameEventType.LevelEnd, level.Index);
        ManagerRepository.Get<AdManager>().RequestSceneTransitionInterstitial();
        ManagerRepository.Get<CloudSynchronizer>().SyncCloud();
        LevelProxy nextLevel = GetNextLevelToPlay(level, action);
        whenDone(session, nextLevel);
    }

    public static IEnumerator WaitForLevelStartView(LevelProxy level, Action<LevelFlowBase.LevelStartResult> whenDone)
    {
        UIViewManager.UIViewStateGeneric<LevelStartView> vs = UIViewManager.Instance.ShowView<LevelStartView>(new LevelStartView.Input()
        {
            levelToPlay = level
        });
        yield return vs.WaitForClose();
        // A closing result that is not a LevelStartResult reaches whenDone as null.
        whenDone(vs.ClosingResult as LevelFlowBase.LevelStartResult);
    }
}
