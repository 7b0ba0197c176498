using System.Collections.Generic;

/// <summary>
/// The characters of a level's collect goals; the levels' only goal is points, so there are none.
/// </summary>
public class CollectGoalCreator
{
    public List<CollectGoalCharacter> Characters { get; private set; } = new List<CollectGoalCharacter>();
}
