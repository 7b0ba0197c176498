/// <summary>
/// The buttons over the main map.
/// </summary>
public class MainMapButtonsView : UIView
{
    private void ButtonFacebookClicked(UIEvent e)
    {
        UIViewManager.Instance.ShowView<PlayWithFriendsView>();
    }

    private void ButtonOneLifeChallengeClicked(UIEvent e)
    {
        UIViewManager.Instance.FadeAndSwitchView<OneLifeChallengeMapView>();
    }
}
