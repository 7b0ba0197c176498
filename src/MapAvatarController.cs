using System;
using System.Collections;
using System.Collections.Generic;
using Fibers;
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
        Vector3 GetDotPosition(int dotIndex);
        AnimationCurve GetMovementCurve { get; }
        int GetFarthestUnlockedLevel { get; }
        Transform GetAvatarRoot { get; }
    }

    public MapAvatar playerAvatar;

    private IDataRetriever dataRetriever;

    public void Initialize(IDataRetriever dataRetriever)
    {
        this.dataRetriever = dataRetriever;
        playerAvatar.transform.SetParent(dataRetriever.GetAvatarRoot, false);
    }

    public void UpdateAllAvatars()
    {
        UpdatePlayerAvatar();
        UpdateOtherAvatars();
    }

    /// <summary>
    /// Puts the player's avatar on the level's dot; -1 stands for the farthest unlocked level.
    /// </summary>
    public void UpdatePlayerAvatar(int levelIndex = -1)
    {
        playerAvatar.transform.localPosition = dataRetriever.GetDotPosition(levelIndex < 0 ? dataRetriever.GetFarthestUnlockedLevel : levelIndex);
    }

    /// <summary>
    /// Friends' avatars need a signed-in player, so there are none to place.
    /// </summary>
    public void UpdateOtherAvatars()
    {
    }

    /// <summary>
    /// Walks the player's avatar from one level's dot to another's along the movement curve.
    /// </summary>
    public IEnumerator MovePlayerAvatar(int fromLevelIndex, int toLevelIndex)
    {
        return FiberAnimation.MoveLocalTransform(playerAvatar.transform, dataRetriever.GetDotPosition(fromLevelIndex), dataRetriever.GetDotPosition(toLevelIndex), dataRetriever.GetMovementCurve);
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

public class MapVisualSettings
{
    public AnimationCurve avatarMoveCurve;
}
