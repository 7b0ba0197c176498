// Stand-in for the ad services: no ad is ever available.
using System;
using System.Collections;
using VelviNia.Foundation;

namespace FyberPlugin { }
namespace VelviNia.Fyber { }

public class AdManagerBase
{
    [Synetro.ConfigProvider("AdConfig")]
    public class AdConfigContainer
    {
    }
}

public class AdManager : AdManagerBase
{
    public interface IAdManagerStateProvider
    {
        bool IsFyberInitializationAllowed();
        bool IsInterstitialsBlocked();
        bool IsBannersAllowedToShow();
        void GamePaused();
        void GameResumed();
        AdConfigContainer GetAdConfigContainer();
    }

    public AdManager(IAdManagerStateProvider stateProvider, CloudClient cloudClient, ConfigurationManager configurationManager, Analytics analytics, InAppPurchaseManager inAppPurchaseManager, MainProgressionManager mainProgressionManager, RewardedVideoManager rewardedVideoManager) { }

    public void InitializeIfEnabled() { }

    public void RequestSceneTransitionInterstitial() { }

    public IEnumerator ShowSceneTransitionInterstitial()
    {
        yield break;
    }

    public IEnumerator ShowVideo(Action<bool> done, bool muteMusic)
    {
        // done(false) runs before the first yield, so the caller gets its failure on the first
        // step of the coroutine, with no frame spent waiting.
        done(false);
        yield break;
    }
}

public class FyberManager
{
    public interface IFyberUserSettings
    {
        bool IsPayingUser { get; }
    }
}

public class DialogViewProvider
{
}

public class MusicControlProvider
{
}

public class RewardedVideoManager
{
    public RewardedVideoManager(MusicControlProvider musicControlProvider) { }
}

public class WatchVideoEarnLifeManager
{
    public WatchVideoEarnLifeManager(AdManager adManager) { }
}

public class CrossPromotionManager
{
    public static CrossPromotionManager Instance { get; private set; }

    public CrossPromotionManager(AdManager adManager, ConfigurationManager configurationManager, AssetBundleManager assetBundleManager, AssetBundleDownloader assetBundleDownloader)
    {
        Instance = this;
    }

    /// Shows no promotion: the config switches rewarded-video promotions off, and when on, none ever comes from the server out of reach.
    public IEnumerator ShowPopup(bool force, AdGroupContext context)
    {
        if (!ConfigurationManager.Get<VelviNia.CrossPromotion.Configuration.CrossPromotionRewardedVideosConfig>().Enabled) yield break;
    }
}
