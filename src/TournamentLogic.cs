/*
 * Brings the player into a playable tournament and reports the outcome through didSucceed. It
 * first refreshes tournament status. It then settles an ended tournament the player had joined by
 * showing its end and any reward, and refreshes again. Finally it joins a new tournament if none
 * is joined. Any failed refresh or join reports false. The views for these steps come from the
 * IFlowProvider.
 */
using System.Collections;
using System;
using VelviNia.PuzzleGame.MainLevels;
using VelviNia.PuzzleGame.Shop;
using VelviNia.PuzzleGame.Tournament;
using VelviNia;


public class TournamentLogic
{
    public static IEnumerator Logic(IFlowProvider flowProvider, Action<bool> didSucceed)
    {
        bool didRefresh = false;
        yield return TournamentManager.Instance.UpdateStatusOrShowDialog(success => didRefresh = success);
        if (!didRefresh)
        {
            didSucceed(false);
            yield break;
        }

        // Settling an ended tournament changes its status, so the status is refreshed again before
        // checking whether a tournament is joined.
        if (TournamentManager.Instance.Cloud.TournamentJoined && TournamentManager.Instance.Cloud.TournamentEnded)
        {
            yield return EndTournamentAndGiveReward(flowProvider);
            yield return TournamentManager.Instance.UpdateStatusOrShowDialog(success => didRefresh = success);
            if (!didRefresh)
            {
                didSucceed(false);
                yield break;
            }
        }

        if (!TournamentManager.Instance.Cloud.TournamentJoined)
        {
            yield return flowProvider.JoinNewTournament();
            if (!TournamentManager.Instance.Cloud.TournamentJoined)
            {
                didSucceed(false);
                yield break;
            }
        }
        
        didSucceed(true);
    }
    
    public static IEnumerator EndTournamentAndGiveReward(IFlowProvider flowProvider)
    {
        yield return flowProvider.ShowTournamentEnded();
        // The reward is claimed only when results are ready. A failed claim is reported as already
        // claimed on another device.
        if (TournamentManager.Instance.Cloud.IsTournamentResultReady)
        {
            TournamentPrizeConfig prizeGiven;
            if (TournamentManager.Instance.TryClaimRewardAndAddToInventory(out prizeGiven))
                yield return flowProvider.ShowReward(prizeGiven);
            else
            {
                UIViewManager.UIViewStateGeneric<MessageBoxView> msgBox = UIViewManager.Instance.ShowView<MessageBoxView>(L.Get("Sorry"), L.Get("You have already claimed the reward on another device."), L.Get("OK"), null);
                yield return msgBox.WaitForClose();
            }
        }
    }
    
    public interface IFlowProvider
    {
        IEnumerator ShowTournamentEnded();
        IEnumerator JoinNewTournament();
        IEnumerator ShowReward(TournamentPrizeConfig reward);
    }
}
