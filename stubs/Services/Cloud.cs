// Stand-in for the maker's cloud client and sync: in-process, no network, so nothing ever syncs.
using System;
using System.Collections;

namespace VelviNia.SynetroCloud { }
namespace VelviNia.SynetroCloud.AssetBundles { }

public class CloudUser
{
}

public class CloudDevice
{
    public string CloudId;
}

public class CloudClientBase
{
    public object CloudInterfaceInstance { get { return this; } }

    public CloudUser CachedMe { get { return null; } }

    public bool HasValidDevice { get { return false; } }

    public CloudDevice CachedDevice { get { return null; } }
}

public class CloudClient : CloudClientBase
{
    public CloudClient(FacebookClient facebookClient, RequestMetaDataProviderRegistry registry) { }
}

public class RequestMetaDataProviderRegistry
{
}

public class TimeStampManager
{
}

public class CloudSynchronizer
{
    public event Action OnSynchronized;

    public CloudSynchronizer(Synetro.UserSettingsManager userSettingsManager, CloudClient cloudClient, FacebookClient facebookClient, UserSettingsBackupManager backupManager, ConfigurationManager configurationManager, AssetBundleManager assetBundleManager, LeaderboardManager leaderboardManager, VelviNia.FeatureManager.FeatureManager featureManager, Func<bool> isRequestsBlocked) { }

    /// <summary>
    /// The local half of a sync: the settings are written to the save; the cloud is out of reach.
    /// </summary>
    public void SyncCloud() { Synetro.UserSettingsManager.Instance.Save(); }
}

public class UserSettingsBackupManagerProvider
{
}

public class UserSettingsBackupManager
{
    public static UserSettingsBackupManager CreateInstance(UserSettingsBackupManagerProvider provider, object cloudInterface, TimeStampManager timeStampManager)
    {
        return new UserSettingsBackupManager();
    }
}
