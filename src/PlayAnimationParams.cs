/// <summary>
/// Options for playing a named animation; by default it returns to idle.
/// </summary>
public class PlayAnimationParams
{
    public string AnimationName;
    public bool Loop;
    public bool GoBackToIdle = true;
}
