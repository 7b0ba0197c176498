/*
 * Adds one configurable Spine animation to a boss actor, played on request.
 */
using Spine.Unity;
using UnityEngine;
public class BossNermalTheatreActor : BossTheatreActor
{
    [SerializeField, SpineAnimation]
    private string sandwichLandAnimation;

    public void PlaySandwichLandAnimation()
    {
        PlayAnimation(sandwichLandAnimation);
    }
}
