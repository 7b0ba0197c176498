using System.Collections.Generic;

[Synetro.ConfigProvider("TournamentConfig")]
public class TournamentConfig
{
    [JsonSerializable("LevelNrRequiredForTournament")]
    public int LevelNrRequiredForTournament { get; set; }

    [JsonSerializable("LifeRegenerationMaxCount")]
    public int LifeRegenerationMaxCount { get; set; }

    [JsonSerializable("LifeRegenerationSeconds")]
    public int LifeRegenerationSeconds { get; set; }

    /// <summary>
    /// The level number each rank needs, in rank order.
    /// </summary>
    [JsonSerializable("RankLevelNrRequired")]
    public List<int> RankLevelNrRequired { get; set; }

    /// <summary>
    /// Each rank's prizes in rank order, the first place's first.
    /// </summary>
    [JsonSerializable("RankPrizes")]
    public List<TournamentRankPrizes> RankPrizes { get; set; }
}
