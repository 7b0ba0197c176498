/// <summary>
/// A tournament level's dot, on the tournament map.
/// </summary>
public class TournamentDot : MapDot
{
    protected override ILevelDatabase LevelContext
    {
        get { return TournamentManager.Instance.GetLevelDatabase(); }
    }

    /// <summary>
    /// A tournament dot shows no stars.
    /// </summary>
    protected override void UpdateUI(bool isGameRunning)
    {
    }
}
