/// <summary>
/// The game's features that unlock at a level.
/// </summary>
public enum FeatureType
{
    DailyQuests,
    VIB,
    Tournament
}
