using System;
using System.Collections;

/// <summary>
/// The first-time experience: the first level, played under the cinematic intro.
/// </summary>
public class FirstTimeFlow : Flow
{
    private LevelProxy firstLevel;

    public FirstTimeFlow(LevelProxy firstLevel)
    {
        this.firstLevel = firstLevel;
    }

    protected override IEnumerator Logic()
    {
        throw new NotImplementedException();
    }
}
