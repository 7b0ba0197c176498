/*
 * Drives one play of a one-life challenge level: it opens the start view, plays the level if the
 * player chose to, and then returns to the challenge map. The feature's manager is fetched on each
 * access; it records completions and resets challenge progress after a failure. An analytics
 * sub-context named after the level is kept for the whole flow.
 */
using System.Collections.Generic;
using System.Collections;
using Fibers;
using VelviNia.FeatureManager;

public class OneLifeChallengeLevelFlow : LevelFlowBase
{
    public OneLifeChallengeLevelFlow(LevelProxy levelProxy) : base(levelProxy)
    {
    }

    OneLifeChallengeManager Manager
    {
        get { return FeatureManager.GetFeatureHandler<OneLifeChallengeManager>(); }
    }

    public override string LevelType
    {
        get
        {
            return LEVEL_TYPE_ONE_LIFE_CHALLENGE;
        }
    }

    protected override IEnumerator Logic()
    {
        string contextName = "Level" + levelToPlay.DisplayName;

        yield return new Fiber.OnExit(() =>
        {
            Analytics.Instance.RemoveSubContext(contextName);
            Analytics.Instance.InvalidateMissionContext();
        });
        Analytics.Instance.UpdateMissioncontext(this.levelToPlay);
        Analytics.Instance.AddSubContext(contextName);

        LevelStartResult result = null;
        yield return FlowHelper.WaitForLevelStartView(this.levelToPlay, (LevelStartResult startResult) => {
            result = startResult;
        });

        // player clicked caption or closed start view
        if(!result.wantToPlay) {
            yield break;
        }

        LevelSession playedSession = null;
        yield return FlowHelper.WaitForLevelPlayed(this.levelToPlay, this.LevelType, result.selectedBoosters, (LevelSession session, LevelProxy nextLevel) => {
            playedSession = session;
        }, false, null, true);

        // A session that used at least one move and did not complete counts as a loss. Leaving
        // before making any move keeps progress.
        if (playedSession.MovesUsed > 0 && playedSession.State != LevelSession.SessionState.Completed)
        {
            //Player failed one life challange. Need to reset progress.
            Manager.FailedLevelProxy = levelToPlay;
            Manager.ResetProgress();
        }

        if (playedSession.State == LevelSession.SessionState.Completed)
        {
			Manager.LevelCompleted(playedSession.Level);
            // After a win, the map view gets init data built from the manager's next-level lookup.
            // Any other result reopens the map without init data.
            var mapInitData = new MapViewBase.MapViewInitData(Manager.GetNextLevel, Manager.GetNextLevel, LevelType, true);
            UIViewManager.Instance.FadeAndSwitchView<OneLifeChallengeMapView>(new object[] { mapInitData });
        }
        else
        {
            UIViewManager.Instance.FadeAndSwitchView<OneLifeChallengeMapView>();
        }
    }
}
