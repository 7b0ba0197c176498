using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the main map's avatars read: the dots' positions from the streamer, and the farthest unlocked level.
/// </summary>
public class MapAvatarControllerDataRetriever : MapAvatarController.IDataRetriever
{
    private readonly MapStreamer mapStreamer;
    private readonly Func<int> farthestUnlockedLevel;

    public MapAvatarControllerDataRetriever(MapStreamer mapStreamer, Func<int> farthestUnlockedLevel, bool canShowOtherAvatars)
    {
        this.mapStreamer = mapStreamer;
        this.farthestUnlockedLevel = farthestUnlockedLevel;
    }

    /// <summary>
    /// Friends' avatars need a signed-in player, so the list is empty.
    /// </summary>
    public List<MapAvatarController.IAvatarsInfoProvider> GetAvatarsList { get { return new List<MapAvatarController.IAvatarsInfoProvider>(); } }

    public Vector3 GetDotPosition(int dotIndex)
    {
        Vector3 position;
        mapStreamer.TryGetDotPosition(dotIndex, out position);
        return position;
    }

    public AnimationCurve GetMovementCurve
    {
        get { return SingletonAsset<MapVisualSettings>.Instance.avatarMoveCurve; }
    }

    public int GetFarthestUnlockedLevel
    {
        get { return farthestUnlockedLevel(); }
    }

    /// <summary>
    /// The avatars stand among the dots, so they move with the map's content.
    /// </summary>
    public Transform GetAvatarRoot
    {
        get { return mapStreamer.transform; }
    }
}
