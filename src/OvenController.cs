/*
 * Drives an oven's Spine skeleton on track 0 by playing configured animations by name; open and
 * match then queue the looping idle to follow.
 */
using Spine.Unity;
using UnityEngine;

public class OvenController : MonoBehaviour
{
	[SerializeField] private SkeletonAnimation  spine;
	[SerializeField] [SpineAnimation] 			private string idleAnimation;
	[SerializeField] [SpineAnimation]			private string closeAnimation;
	[SerializeField] [SpineAnimation]			private string idleClosedAnimation;
	[SerializeField] [SpineAnimation]			private string openAnimation;
	[SerializeField] [SpineAnimation] 			private string matchAnimation;

	/// <summary>
	/// False while AnimationState is null; otherwise true only when the current animation name
	/// equals idleAnimation.
	/// </summary>
	public bool IsInIdle { get { return spine.AnimationState != null ? spine.AnimationName == idleAnimation : false; } }

	public void PlayIdle() 
	{
		spine.PlayAnimation(0, idleAnimation, true);
	}

	public void PlayCloseAnimation()
	{
		spine.PlayAnimation(0, closeAnimation, false);
	}

	public void PlayPullAnimation()
	{
		spine.PlayAnimation(0, idleClosedAnimation, true);
	}

	public void PlayOpenAnimation()
	{
		spine.PlayAnimation(0, openAnimation, false);
		spine.AddAnimationInQueue(0, idleAnimation, true);
	}

	public void PlayMatchAnimation()
	{
		// Match is skipped unless idle, so it never cuts into close, pull or open.
		if (!IsInIdle)
		{
			return;
		}
		spine.PlayAnimation(0, matchAnimation, false);
		spine.AddAnimationInQueue(0, idleAnimation, true);
	}
}
