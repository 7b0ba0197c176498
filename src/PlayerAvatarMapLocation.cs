using UnityEngine;

/// <summary>
/// Marks where the player's avatar stands on the map: the farthest unlocked level's dot.
/// </summary>
public class PlayerAvatarMapLocation : MonoBehaviour
{
    private MapAvatarController.IDataRetriever dataRetriever;

    public void Initialize(MapAvatarController.IDataRetriever dataRetriever)
    {
        this.dataRetriever = dataRetriever;
    }

    public void UpdatePlayerAvatar()
    {
        transform.SetParent(dataRetriever.GetAvatarRoot, false);
        transform.localPosition = dataRetriever.GetDotPosition(dataRetriever.GetFarthestUnlockedLevel);
    }
}
