using System.Collections;
using Fibers;

/// <summary>
/// The tournament's leaderboard.
/// </summary>
public class TournamentLeaderboardView : UIView
{
    public UILabel Title;

    /// <summary>
    /// Scrolls to the player's entry; the duration is in milliseconds.
    /// </summary>
    public IEnumerator AnimateFocusOfPlayer(float duration)
    {
        yield return FiberHelper.Wait(duration / 1000f);
    }
}
