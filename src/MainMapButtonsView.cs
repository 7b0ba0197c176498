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

    /// <summary>
    /// Opens the tournament map at or past the level the tournament needs, else tells which level that is.
    /// </summary>
    private void ButtonTournamentClicked(UIEvent e)
    {
        int levelNr = ConfigurationManager.Get<TournamentConfig>().LevelNrRequiredForTournament;
        if (PlayerState.FarthestUnlockedLevelHumanNumber >= levelNr)
        {
            UIViewManager.Instance.FadeAndSwitchView<TournamentMapView>();
        }
        else
        {
            UIViewManager.Instance.ShowView<MessageBoxView>(L.Get("Tournament"), string.Format(L.Get("The tournament opens at level {0}."), levelNr), L.Get("OK"));
        }
    }
}
