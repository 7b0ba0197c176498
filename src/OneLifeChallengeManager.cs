using System;

public class OneLifeChallengeProvider
{
}

/// <summary>
/// The one-life challenge: a run of levels where a failure sends the player back to the start.
/// </summary>
public class OneLifeChallengeManager : VelviNia.FeatureManager.Interfaces.IFeatureTypeHandler
{
    public OneLifeChallengeManager(VelviNia.FeatureManager.FeatureManager featureManager, OneLifeChallengeProvider provider)
    {
    }

    public LevelProxy FailedLevelProxy { get; set; }

    public LevelProxy GetNextLevel { get { throw new NotImplementedException(); } }

    public void LevelCompleted(LevelProxy level)
    {
        throw new NotImplementedException();
    }

    public void ResetProgress()
    {
        throw new NotImplementedException();
    }
}
