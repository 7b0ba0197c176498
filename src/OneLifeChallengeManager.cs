using System;
using VelviNia.Foundation;

public class OneLifeChallengeProvider
{
}

/// <summary>
/// The one-life challenge: a run of levels where a failure sends the player back to the start. Its
/// progress is the levels completed in its level database, saved with the player's settings.
/// </summary>
public class OneLifeChallengeManager : VelviNia.FeatureManager.Interfaces.IFeatureTypeHandler
{
    public OneLifeChallengeManager(VelviNia.FeatureManager.FeatureManager featureManager, OneLifeChallengeProvider provider)
    {
    }

    public LevelProxy FailedLevelProxy { get; set; }

    private LevelDatabase Database
    {
        get { return ManagerRepository.Get<LevelDatabaseCollection>().GetLevelDatabase<LevelDatabase>((MapIdentifier)"OneLifeChallenge"); }
    }

    /// <summary>
    /// The level after the last completed one, or the last level once all are completed.
    /// </summary>
    public LevelProxy GetNextLevel
    {
        get
        {
            var database = Database;
            return database.GetLevel(Math.Min(database.CompletedPoints.Count, database.NumberOfLevels - 1));
        }
    }

    /// <summary>
    /// The challenge keeps which levels are completed, not their points.
    /// </summary>
    public void LevelCompleted(LevelProxy level)
    {
        level.SaveSessionAccomplishment(0);
    }

    public void ResetProgress()
    {
        Database.CompletedPoints.Clear();
        UserSettingsManager.Instance.Save();
    }
}
