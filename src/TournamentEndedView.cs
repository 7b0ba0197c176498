/// <summary>
/// Tells the player that the tournament is over.
/// </summary>
public class TournamentEndedView : UIView
{
    private void ContinueClicked(UIEvent e)
    {
        Close(0);
    }
}
