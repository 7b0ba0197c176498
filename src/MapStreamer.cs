using System;
using UnityEngine;

/// <summary>
/// Spawns the dots and decorations of a map around the camera, from the map's data.
/// </summary>
public class MapStreamer : MonoBehaviour
{
    public interface IDataProvider
    {
        int MaxAvailableLevel { get; }
    }

    public event Action<MapDotBase> MapDotClicked;

    public void Initialize(MapIdentifier map, MapStreamerCollection collection, IDataProvider dataProvider, MapAvatarController.IDataRetriever avatarDataRetriever)
    {
        throw new NotImplementedException();
    }

    public void ForceRespawn()
    {
        throw new NotImplementedException();
    }

    public void FocusCameraOnLevel(int levelIndex)
    {
        throw new NotImplementedException();
    }

    public bool TryGetDotPosition(int dotIndex, out Vector3 position)
    {
        throw new NotImplementedException();
    }
}

/// <summary>
/// The maps' data, read from Resources/Maps/[map].json.
/// </summary>
public class MapStreamerCollection
{
    public MapStreamerCollection(AssetBundleManager assetBundleManager, SynetroAnalytics analytics)
    {
    }
}
