using System.Collections;
using Fibers;

/// <summary>
/// A rank's prizes, and at a tournament's end the player's avatar moving to the prize won.
/// </summary>
public class TournamentInfoView : UIView
{
    private const float AvatarAnimationSeconds = 1f;

    public IEnumerator AnimateAvatar(int prizeTier)
    {
        return FiberHelper.Wait(AvatarAnimationSeconds);
    }

    private void CloseClicked(UIEvent e)
    {
        Close(0);
    }
}
