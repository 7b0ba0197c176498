/*
 * Plays a tournament level: it shows the start view, runs the shared level loop, records the
 * outcome with the tournament manager, and returns to the tournament map. A completed session
 * stores its points as an unsubmitted local score. A failed attempt with at least one move spends
 * a tournament life.
 */
using Fibers;
using System.Collections;
using System;
using VelviNia.PuzzleGame.Level;
using VelviNia.PuzzleGame.MainLevels;
using VelviNia;


public class TournamentLevelFlow : LevelFlowBase
{
    public TournamentLevelFlow(LevelProxy levelProxy)
        : base(levelProxy)
    {
    }

    public override string LevelType
    {
        get
        {
            return LEVEL_TYPE_TOURNAMENT;
        }
    }

    protected override IEnumerator Logic()
    {
        // Clears the mission context when the fiber exits, including the early return when the
        // player declines to play.
        yield return new Fiber.OnExit(()=>Analytics.Instance.InvalidateMissionContext());
        Analytics.Instance.UpdateMissioncontext(levelToPlay, null);
        var result = default(LevelStartResult);
        yield return FlowHelper.WaitForLevelStartView(levelToPlay, (LevelFlowBase.LevelStartResult startResult) => { result = startResult; });
        if (!result.wantToPlay)
            yield break;
        LevelSession playedSession = null;
        LevelProxy nextLevelToPlay = LevelProxy.Invalid;
        yield return FlowHelper.WaitForLevelPlayed(levelToPlay, LevelType, result.selectedBoosters, (LevelSession session, LevelProxy nextLevel) =>
        {
            playedSession = session;
            nextLevelToPlay = nextLevel;
        }, onComplete: session =>
        {
            levelToPlay.SaveSessionAccomplishment(session.Points);
        });
        // This follows the same life rule as FlowHelper: nothing is spent when the player leaves
        // without making a move.
        if (playedSession.State == LevelSession.SessionState.Completed)
        {
            TournamentManager.Instance.PersistedUnsubmittedScore = new LocalScore() { Leaderboard = playedSession.Level.Index, Score = playedSession.Points };
        }
        else if (playedSession.MovesUsed > 0)
        {
            TournamentManager.Instance.UseLife();
        }
        UIViewManager.Instance.FadeAndSwitchView<TournamentMapView>(nextLevelToPlay);
        yield return UIViewManager.Instance.WaitForFadeDown();
        yield return UIViewManager.Instance.WaitForFadeUp();
        UIViewManager.Instance.FindView<TournamentMapView>();
    }
}
