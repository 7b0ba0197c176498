/// <summary>
/// The buttons over the tournament map.
/// </summary>
public class TournamentViewButtons : UIView
{
    private void ButtonBackClicked(UIEvent e)
    {
        UIViewManager.Instance.FadeAndSwitchView<MainMapView>();
    }
}
