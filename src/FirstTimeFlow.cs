/// <summary>
/// The first-time experience: the first level, played under the cinematic intro without a start
/// view, then the map as after any completed level.
/// </summary>
public class FirstTimeFlow : NormalLevelFlow
{
    public FirstTimeFlow(LevelProxy firstLevel)
      : base(firstLevel, true)
    {
    }
}
