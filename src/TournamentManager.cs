using System;
using System.Collections;
using System.Collections.Generic;

public enum TournamentRank
{
    Bronze,
    Silver,
    Gold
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
    /// <summary>
    /// The score the server has not taken yet, and when the next tournament life comes.
    /// </summary>
    public class PersistableState
    {
        public LocalScore unsubmittedScore;
        public DateTime? nextLifeAt;
    }

    private const string LifeItem = "TournamentLife";

    private LevelDatabaseCollection levelDatabaseCollection;

    public static TournamentManager Instance { get; private set; }

    public static TournamentManager CreateInstance(TournamentUI ui, TournamentCloudManager cloud, LevelDatabaseCollection levelDatabaseCollection, MapStreamerCollection mapStreamerCollection, TimeStampManager timeStampManager, LivesManager livesManager)
    {
        Instance = new TournamentManager();
        Instance.Cloud = cloud;
        Instance.levelDatabaseCollection = levelDatabaseCollection;
        return Instance;
    }

    public TournamentCloudManager Cloud { get; private set; }

    private static TournamentConfig Config { get { return ConfigurationManager.Get<TournamentConfig>(); } }

    private static PersistableState State { get { return UserSettingsManager.Get<PersistableState>(); } }

    /// <summary>
    /// The tournament lives, with those due by now added: one every LifeRegenerationSeconds after
    /// a life is used, up to LifeRegenerationMaxCount.
    /// </summary>
    public int Lives
    {
        get
        {
            var state = State;
            while (state.nextLifeAt <= DateTime.UtcNow)
            {
                state.nextLifeAt = InventoryManager.Instance.GetAmount(LifeItem) + 1 < Config.LifeRegenerationMaxCount ? state.nextLifeAt.Value.AddSeconds(Config.LifeRegenerationSeconds) : (DateTime?)null;
                InventoryManager.Instance.Add(LifeItem, 1, "tournament life regenerated");
            }
            return InventoryManager.Instance.GetAmount(LifeItem);
        }
    }

    /// <summary>
    /// A completed level's score, kept in the save until the server takes it.
    /// </summary>
    public LocalScore PersistedUnsubmittedScore
    {
        get { return State.unsubmittedScore; }
        set
        {
            State.unsubmittedScore = value;
            UserSettingsManager.Instance.Save();
        }
    }

    public IEnumerator StartFlow(TournamentLogic.IFlowProvider flowProvider, Action<bool> didSucceed)
    {
        return TournamentLogic.Logic(flowProvider, didSucceed);
    }

    public IEnumerator EndFlow(TournamentLogic.IFlowProvider flowProvider)
    {
        return TournamentLogic.EndTournamentAndGiveReward(flowProvider);
    }

    /// <summary>
    /// Asks the server for the tournament's status and hands it the unsubmitted score. Without an
    /// answer it shows NoInternetErrorView and reports false once the player has dismissed it.
    /// </summary>
    public IEnumerator UpdateStatusOrShowDialog(Action<bool> didRefresh)
    {
        if (!Cloud.UpdateStatus())
        {
            yield return UIViewManager.Instance.ShowView<NoInternetErrorView>(L.Get("No Connection"), L.Get("The tournament needs a connection to its server. Please try again later."), L.Get("OK")).WaitForClose();
            didRefresh(false);
            yield break;
        }
        if (PersistedUnsubmittedScore != null)
        {
            Cloud.SubmitScore(PersistedUnsubmittedScore.Leaderboard, PersistedUnsubmittedScore.Score);
            PersistedUnsubmittedScore = null;
        }
        didRefresh(true);
    }

    /// <summary>
    /// The index of the first level not completed in this tournament, the level count once all are.
    /// </summary>
    public int GetHighestUnlockedLevel()
    {
        return GetLevelDatabase().CompletedPoints.Count;
    }

    public LevelDatabase GetLevelDatabase()
    {
        return levelDatabaseCollection.GetLevelDatabase<LevelDatabase>((MapIdentifier)"Tournament");
    }

    public LevelProxy GetLevelFromDotId(int dotId)
    {
        return GetLevelDatabase().GetLevel(dotId);
    }

    public TournamentRank GetCurrentRank()
    {
        return Cloud.Rank;
    }

    public TournamentRankPrizes GetRewardsForTournamentRank(TournamentRank rank)
    {
        return Config.RankPrizes[(int)rank];
    }

    public bool IsTournamentRankUnlocked(TournamentRank rank)
    {
        return PlayerState.FarthestUnlockedLevelHumanNumber >= LevelNrRequiredForTournament(rank);
    }

    public int LevelNrRequiredForTournament(TournamentRank rank)
    {
        return Config.RankLevelNrRequired[(int)rank];
    }

    /// <summary>
    /// Alone on the server's leaderboard, the player places first: the rank's first prize. A
    /// claim the server refuses adds nothing; a granted one also starts the levels over.
    /// </summary>
    public bool TryClaimRewardAndAddToInventory(out TournamentPrizeConfig prize)
    {
        prize = GetRewardsForTournamentRank(GetCurrentRank()).Prizes[0];
        if (!Cloud.ClaimResult())
        {
            return false;
        }
        GetLevelDatabase().CompletedPoints.Clear();
        foreach (var reward in prize.Rewards)
        {
            InventoryManager.Instance.Add(reward.ItemId, reward.Amount, "tournament prize");
        }
        return true;
    }

    public void UseLife()
    {
        if (State.nextLifeAt == null)
        {
            State.nextLifeAt = DateTime.UtcNow.AddSeconds(Config.LifeRegenerationSeconds);
        }
        InventoryManager.Instance.Add(LifeItem, -1, "tournament life used");
    }
}
