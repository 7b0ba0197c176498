public class GameFeaturesManager
{
    public GameFeaturesManager()
    {
    }

    /// <summary>
    /// Returns 0 for any feature type not listed in the switch.
    /// </summary>
    public static int GetUnlockLevelForGameFeature(FeatureType feature)
    {
        switch (feature)
        {
            case FeatureType.DailyQuests:
            // Example: a config value of 10 returns 12.
            return Synetro.ConfigurationManager.Get<DailyQuestConfig>().LevelRequiredForDailyQuests+2;//Offset by 2 becaue we want daily quests to show AFTER you beat the level
            case FeatureType.VIB:
            return Synetro.ConfigurationManager.Get<VipProgramConfig>().LevelRequiredForVip;
            case FeatureType.Tournament:
            return Synetro.ConfigurationManager.Get<TournamentConfig>().LevelNrRequiredForTournament;
        }
        return 0;
    }
}
