using System;
using System.Collections.Generic;

/// <summary>
/// The tournament's texts and look: tutorial, debriefings and each rank's title and ticket.
/// </summary>
public class TournamentSetup
{
    [Serializable]
    public class TutorialStep
    {
        public string message;
    }

    [Serializable]
    public class RankSetup
    {
        public string displayName;
        public UnityEngine.FontStyle fontStyle;
        public InventoryItem ticketItem;
    }

    public List<TutorialStep> tutorialSteps = new List<TutorialStep>();

    /// <summary>
    /// One per prize tier, the first place's first.
    /// </summary>
    public List<TutorialStep> debriefingMessages = new List<TutorialStep>();

    /// <summary>
    /// One per rank, in rank order.
    /// </summary>
    public List<RankSetup> rankSetups = new List<RankSetup>();

    /// <summary>
    /// Null for a tier without a message, as for -1, no prize.
    /// </summary>
    public TutorialStep GetDebriefingMessage(int prizeTier)
    {
        return prizeTier >= 0 && prizeTier < debriefingMessages.Count ? debriefingMessages[prizeTier] : null;
    }

    public RankSetup GetRankSetup(TournamentRank rank)
    {
        return rankSetups[(int)rank];
    }
}
