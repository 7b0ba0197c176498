// Stand-in for asset-bundle downloads: everything the game needs ships with it, so nothing is downloaded.
using System;
using UnityEngine;

namespace VelviNia.CallaTec.AssetBundles
{
    public static class AssetBundleLinkageHelper
    {
        public static void RestoreReferences(GameObject root) { }
    }
}

public class AssetBundleManager
{
}

public class AssetBundleDownloader
{
}

public class AssetBundleSystem
{
    public AssetBundleManager assetBundleManager = new AssetBundleManager();
    public AssetBundleDownloader assetBundleDownloader = new AssetBundleDownloader();
}

public static class AssetBundleSystemBuilder
{
    /// <summary>
    /// The arguments are ignored; every call builds a new system with its own empty managers.
    /// </summary>
    public static AssetBundleSystem Build(CloudClient cloudClient, SynetroAnalytics analytics, Func<bool> isRequestsBlocked)
    {
        return new AssetBundleSystem();
    }
}

public class MapAssetBundleManager
{
    public MapAssetBundleManager(AssetBundleManager assetBundleManager, AssetBundleDownloader assetBundleDownloader) { }
}
