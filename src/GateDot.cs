/// <summary>
/// A gate's dot on the main map.
/// </summary>
public class GateDot : MapDot
{
    protected override ILevelDatabase LevelContext
    {
        get { return MainProgressionManager.Instance.GetDatabase(); }
    }

    /// <summary>
    /// A gate shows no stars.
    /// </summary>
    protected override void UpdateUI(bool isGameRunning)
    {
    }
}
