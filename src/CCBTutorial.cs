using System.Collections.Generic;

/// <summary>
/// A level's step tutorial: the character who speaks and the steps in order.
/// </summary>
public class CCBTutorial
{
    public enum Character
    {
        Valvavan,
        Jon
    }

    public Character character;
    public List<CCBTutorialStep> steps = new List<CCBTutorialStep>();
}
