/*
 * Turns a linked component and its game object on or off depending on map progress. Setting
 * EnableAtDotIndex in play mode compares it with the farthest unlocked level index: farthest index
 * 4 with threshold 5 disables the component, while 5 or more enables it.
 */
using UnityEngine;
using VelviNia.PuzzleGame.MainLevels;
public class MapProgressionEnabler : MonoBehaviour 
{
    public UnityEngine.MonoBehaviour component;

    private int enableAtDotIndex;

    [Instantiator.SerializeProperty]
    public int EnableAtDotIndex
    {
        get { return enableAtDotIndex; }
        set
        {
            enableAtDotIndex = value;
            if (Application.isPlaying)
            {
                ToggleRoadAnimationComponent(); 
            }
        }
    }

    private void ToggleRoadAnimationComponent()
    { 
        int farthestUnlockedLevelIndex = MainProgressionManager.Instance.GetFarthestUnlockedLevelIndex();
        bool enableForThisObject = farthestUnlockedLevelIndex >= EnableAtDotIndex;
        if (component != null)
        {
            component.enabled = enableForThisObject;
            component.gameObject.SetActive(enableForThisObject);
        }
    }
}
