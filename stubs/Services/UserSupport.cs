// Stand-in for user support and store reviews: no messages, no review prompt.
using System;
using System.Collections;
using VelviNia.Foundation;

namespace VelviNia.UserSupport
{
    public class UserSupportManager
    {
        public IEnumerator Synchronize()
        {
            yield break;
        }
    }
}

public class AttachmentsListener
{
}

public class ClientMessageMetaDataProvider
{
    public ClientMessageMetaDataProvider(Synetro.UserSettingsManager userSettingsManager) { }
}

public static class UserSupportSystem
{
    public static VelviNia.UserSupport.UserSupportManager Initialize(AttachmentsListener attachmentsListener, FacebookClient facebookClient, OneSignalManager oneSignalManager, ClientMessageMetaDataProvider metaDataProvider, CloudClientBase cloudClient, InAppPurchaseManagerBase inAppPurchaseManager)
    {
        return new VelviNia.UserSupport.UserSupportManager();
    }
}

public class ReviewManager
{
    public ReviewManager(ConfigurationManager configurationManager, VelviNia.UserSupport.UserSupportManager userSupportManager) { }

    public bool IsEnabled { get { return false; } }

    public IEnumerator MarkRun(Action<bool> didShow)
    {
        didShow(false);
        yield break;
    }
}
