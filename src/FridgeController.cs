/*
 * Plays a fridge prop's Spine animations on track 0: a looping idle, and a one-shot match
 * animation with its sound that then returns to the looping idle.
 */
using UnityEngine;
using Spine.Unity;

public class FridgeController : MonoBehaviour
{
    [SerializeField]
    private SkeletonAnimation spine;

    [SerializeField, SpineAnimation]
    private string idleAnimation;

    [SerializeField, SpineAnimation]
    private string matchAnimation;

    [SerializeField]
    private SoundReference matchSound;

    public void PlayIdle()
    {
        spine.PlayAnimation(0, idleAnimation, true);
    }

    public void PlayMatchAnimation()
    {
        matchSound.Play();
        spine.PlayAnimation(0, matchAnimation);
        // Queued after the match, so the fridge goes back to looping idle.
        spine.AddAnimationInQueue(0, idleAnimation, true);
    }
}
