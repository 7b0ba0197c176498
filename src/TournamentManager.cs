using System;
using System.Collections;
using System.Collections.Generic;

public enum TournamentRank
{
    Bronze,
    Silver,
    Gold
}

[Synetro.ConfigProvider("TournamentConfig")]
public class TournamentConfig
{
    [JsonSerializable("LevelNrRequiredForTournament")]
    public int LevelNrRequiredForTournament { get; set; }

    [JsonSerializable("LifeRegenerationMaxCount")]
    public int LifeRegenerationMaxCount { get; set; }
}

public class TournamentPrizeConfig
{
    public List<ItemAmount> Rewards = new List<ItemAmount>();
}

public class TournamentRankPrizes
{
    public List<TournamentPrizeConfig> Prizes = new List<TournamentPrizeConfig>();
}

public class LocalScore
{
    public int Leaderboard;
    public int Score;
}

public class TournamentUI
{
}

/// <summary>
/// The tournament: joining a rank, its levels and lives, and the reward when it ends.
/// </summary>
public class TournamentManager
{
    public static TournamentManager Instance { get; private set; }

    public static TournamentManager CreateInstance(TournamentUI ui, TournamentCloudManager cloud, LevelDatabaseCollection levelDatabaseCollection, MapStreamerCollection mapStreamerCollection, TimeStampManager timeStampManager, LivesManager livesManager)
    {
        Instance = new TournamentManager();
        Instance.Cloud = cloud;
        return Instance;
    }

    public TournamentCloudManager Cloud { get; private set; }

    public int Lives { get { throw new NotImplementedException(); } }

    public LocalScore PersistedUnsubmittedScore { get; set; }

    public IEnumerator StartFlow(TournamentLogic.IFlowProvider flowProvider, Action<bool> didSucceed)
    {
        throw new NotImplementedException();
    }

    public IEnumerator EndFlow(TournamentLogic.IFlowProvider flowProvider)
    {
        throw new NotImplementedException();
    }

    public IEnumerator UpdateStatusOrShowDialog(Action<bool> didRefresh)
    {
        throw new NotImplementedException();
    }

    public int GetHighestUnlockedLevel()
    {
        throw new NotImplementedException();
    }

    public LevelDatabase GetLevelDatabase()
    {
        throw new NotImplementedException();
    }

    public LevelProxy GetLevelFromDotId(int dotId)
    {
        throw new NotImplementedException();
    }

    public TournamentRank GetCurrentRank()
    {
        throw new NotImplementedException();
    }

    public TournamentRankPrizes GetRewardsForTournamentRank(TournamentRank rank)
    {
        throw new NotImplementedException();
    }

    public bool IsTournamentRankUnlocked(TournamentRank rank)
    {
        throw new NotImplementedException();
    }

    public int LevelNrRequiredForTournament(TournamentRank rank)
    {
        throw new NotImplementedException();
    }

    public bool TryClaimRewardAndAddToInventory(out TournamentPrizeConfig prize)
    {
        throw new NotImplementedException();
    }

    public void UseLife()
    {
        throw new NotImplementedException();
    }
}

/// <summary>
/// The tournament's texts and look: tutorial, debriefings and each rank's title and ticket.
/// </summary>
public class TournamentSetup
{
    public class TutorialStep
    {
        public string message;
    }

    public class RankSetup
    {
        public string displayName;
        public UnityEngine.FontStyle fontStyle;
        public InventoryItem ticketItem;
    }

    public List<TutorialStep> tutorialSteps = new List<TutorialStep>();

    public TutorialStep GetDebriefingMessage(int prizeTier)
    {
        throw new NotImplementedException();
    }

    public RankSetup GetRankSetup(TournamentRank rank)
    {
        throw new NotImplementedException();
    }
}
