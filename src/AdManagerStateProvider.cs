/*
 * Answers the ad manager's and Fyber's state queries from game state: paying-user status from
 * saved purchase state, request and interstitial gates from RequestControl, music pausing around
 * ads, and ad config from configuration. Banners are never allowed.
 */
using Tactile;
using VelviNia;


internal class AdManagerStateProvider : DialogViewProvider, AdManager.IAdManagerStateProvider, FyberManager.IFyberUserSettings
{
    bool FyberManager.IFyberUserSettings.IsPayingUser
    {
        get
        {
            return UserSettingsManager.Get<InAppPurchaseManager.PersistableState>().IsPayingUser;
        }
    }

    public bool IsFyberInitializationAllowed()
    {
        // Initialization is refused while RequestControl reports requests as blocked, the flag
        // that FlowHelper.WaitForLevelPlayed changes at the start and end of a level.
        return !RequestControl.isRequestsBlocked;
    }

    public bool IsInterstitialsBlocked()
    {
        return !RequestControl.isInterstitialEnabled;
    }

    public bool IsBannersAllowedToShow()
    {
        return false;
    }

    public void GamePaused()
    {
        AudioManager.Instance.PauseMusic(true);
    }

    public void GameResumed()
    {
        AudioManager.Instance.PauseMusic(false);
    }
    
    public AdManagerBase.AdConfigContainer GetAdConfigContainer()
    {
        return ConfigurationManager.Get<AdManagerBase.AdConfigContainer>();
    }
}
