using VelviNia.Foundation;

/// <summary>
/// A normal level's dot, of the streamer's map: a completed level shows its stars.
/// </summary>
public class LevelDot : MapDot
{
    public MapDotStars stars;

    protected override ILevelDatabase LevelContext
    {
        get { return ManagerRepository.Get<LevelDatabaseCollection>().GetLevelDatabase<LevelDatabase>(Streamer.Map); }
    }

    protected override void UpdateUI(bool isGameRunning)
    {
        stars.SetStars(IsCompleted ? Level.GetStars(Level.BestPoints) : 0);
    }
}
