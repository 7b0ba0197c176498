/// <summary>
/// Tells the player that no lives are left until one regenerates.
/// </summary>
public class NoMoreLivesView : UIView
{
    private void DismissClicked(UIEvent e)
    {
        Close(0);
    }
}
