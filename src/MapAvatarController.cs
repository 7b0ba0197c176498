using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The avatars on a map: the player's at the farthest unlocked level, and friends' where they are.
/// </summary>
public class MapAvatarController : MonoBehaviour
{
    public interface IAvatarsInfoProvider
    {
    }

    public interface IDataRetriever
    {
        List<IAvatarsInfoProvider> GetAvatarsList { get; }
    }

    public void Initialize(IDataRetriever dataRetriever)
    {
        throw new NotImplementedException();
    }

    public void UpdateAllAvatars()
    {
        throw new NotImplementedException();
    }

    public void UpdatePlayerAvatar(int levelIndex = -1)
    {
        throw new NotImplementedException();
    }

    public void UpdateOtherAvatars()
    {
        throw new NotImplementedException();
    }
}

public class MapAvatar : MonoBehaviour
{
    public interface IDataRetriever
    {
        FacebookClient FacebookClient { get; }
        string GetCloudDeviceId { get; }
    }
}

public class MapAvatarControllerDataRetriever : MapAvatarController.IDataRetriever
{
    public MapAvatarControllerDataRetriever(MapStreamer mapStreamer, Func<int> farthestUnlockedLevel, bool canShowOtherAvatars)
    {
    }

    public List<MapAvatarController.IAvatarsInfoProvider> GetAvatarsList { get { throw new NotImplementedException(); } }
}

public class PlayerAvatarMapLocation : MonoBehaviour
{
    private MapAvatarController.IDataRetriever dataRetriever;

    public void Initialize(MapAvatarController.IDataRetriever dataRetriever)
    {
        this.dataRetriever = dataRetriever;
    }

    public void UpdatePlayerAvatar()
    {
        throw new NotImplementedException();
    }
}

public class MapVisualSettings
{
    public AnimationCurve avatarMoveCurve;
}
