/*
 * Plays the current gate level and then returns to the main map. It switches analytics to the gate
 * context and restores the main context on exit. It shows the level start view, then runs the
 * shared level loop without a result view. On completion it saves and submits the score, adds a
 * gate key and resets the gate timer. Back on the map, a completed gate shows the gate view, and
 * choosing Continue refreshes the map, moves the avatar and shows the gate-unlocked view.
 */
using Fibers;
using System.Collections;
using System;
using VelviNia.PuzzleGame.HotStreak;
using VelviNia.PuzzleGame.MainLevels;
using VelviNia;
using VelviNia.Foundation;
using Zenject;


public class GateLevelFlow : Flow
{
    protected override IEnumerator Logic()
    {
        Analytics.Instance.SetMasterContext(Analytics.MasterContext.Gate);
        LevelProxy levelToPlay = GateManager.Instance.CurrentGateLevel;
        Analytics.Instance.AddSubContext("level");
        Analytics.Instance.UpdateMissioncontext(levelToPlay, null);
        // Registered as the fiber's exit handler, so the analytics context is reset even when the
        // player declines at the start view.
        yield return new Fiber.OnExit(() =>
        {
            Analytics.Instance.RemoveSubContext("level");
            Analytics.Instance.SetMasterContext(Analytics.MasterContext.Main);
            Analytics.Instance.InvalidateMissionContext();
        });
        var result = default(LevelFlowBase.LevelStartResult);
        yield return FlowHelper.WaitForLevelStartView(levelToPlay, (LevelFlowBase.LevelStartResult startResult) =>
        {
            result = startResult;
        });
        if (!result.wantToPlay)
            yield break;
        LevelSession playedSession = default (LevelSession);
        yield return FlowHelper.WaitForLevelPlayed(levelToPlay, "gate", result.selectedBoosters, (LevelSession session, LevelProxy nextLevel) =>
        {
            playedSession = session;
        }, showResultView: false, onComplete: (session) => {
            levelToPlay.SaveSessionAccomplishment(session.Points, false);
            LeaderboardManager.Instance.SubmitScore(session.Points, session.Level.Index);
            // Keys are added only on completion. CurrentGateComplete, read below, picks the map's
            // startup level and whether the gate view appears.
            GateManager.Instance.AddKey();
            GateManager.Instance.ResetTimer();
            MainProgressionManager.Instance.Save();
        });
        var focusLevel = GateManager.Instance.GetCurrentGate();
        var initData = new MapViewBase.MapViewInitData
        {
            levelToFocus = focusLevel,
            lastLevelPlayedType = "gate",
            didProgress = GateManager.Instance.CurrentGateComplete,
            levelToShowAtStartup = GateManager.Instance.CurrentGateComplete ? focusLevel.NextLevel : focusLevel  // show level after progressing
        };
        UIViewManager.Instance.FadeAndSwitchView<MainMapView>(initData);
        yield return UIViewManager.Instance.WaitForFadeDown();
        var mapView = UIViewManager.Instance.FindView<MainMapView>();
        // The gate view appears only when this session completed and the whole gate is complete.
        // Otherwise the map gets an empty StartupFlowFinished handler.
        if (playedSession.State == LevelSession.SessionState.Completed && GateManager.Instance.CurrentGateComplete)
        {
            UIViewManager.UIViewState gateView = UIViewManager.Instance.ShowView<GateView>(true);
            yield return gateView.WaitForClose();
            // The null check comes first, so the cast is skipped when the view closes without a
            // result.
            if (gateView.ClosingResult != null && (GateView.PopupButtons)gateView.ClosingResult == GateView.PopupButtons.Continue)
            {
                yield return ShowUnlockViewAndMoveAvatar();
            }
        }
        else
        {
            mapView.StartupFlowFinished = (bool flowBroken) =>
            {
            };
        }
    }

    private IEnumerator ShowUnlockViewAndMoveAvatar()
    {
        ManagerRepository.Get<FacebookRequestManager>().RefreshRequestFilter();
        ManagerRepository.Get<LevelDatabaseCollection>().GetLevelDatabase<MainLevelDatabase>((MapIdentifier)"Main").Save();
        MainMapView map = UIViewManager.Instance.FindView<MainMapView>();
        map.RefreshMap();
        LevelProxy farthest = MainProgressionManager.Instance.GetFarthestUnlockedLevelProxy();
        MapAvatarController avatarController = map.MapAvatarController;

        // The avatar is placed on the level just before the farthest unlocked level.
        avatarController.UpdatePlayerAvatar(farthest.PreviousLevel.Index);
        UIViewManager.UIViewStateGeneric<GateUnlockedView> vs = UIViewManager.Instance.ShowView<GateUnlockedView>();
        yield return vs.WaitForClose();
    }
}
