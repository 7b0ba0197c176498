/*
 * Runs a map decoration that stays locked behind a grey question-mark slab until a saved
 * player-prefs flag marks its booster or feature as unlocked. Start clamps and hides the speech
 * bubble, fills its texts and sets the locked state before it checks the flag. Once the decoration
 * is unlocked, clicks play a random character animation; while it is locked, clicks pop up the
 * bubble. One fiber runs both the bubble and the unlock sequence, and canInteractWithDoodads
 * records which click behaviour applies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Fibers;
using Fibers.Extensions;


public class MapPowerUpDoodad : MonoBehaviour
{
	/// <summary>
	/// Bound for the bubble's world x position, which Start clamps to the range -160 to 160.
	/// </summary>
	const float MAX_MAP_X_VALUE = 160;

	public enum UnlockType
	{
		Booster,
		Feature
	}

	public enum AnimateInFromDirection
	{
		None,
		Left,
		Right
	}

	public UnlockType unlockType;
	public FeatureType featureType;
	public string idleAnimation = "idle";
	public bool playRandomAnimation = true;
	public Transform questionMarkSlab;
	public Transform speechBubble;
	public UILabel titleLable;
	public UILabel bodyLabel;
	public UILabel levelRequirementLabel;
	public SkeletonAnimation character;
	public GameObject characterPivot;
	public List<SkeletonAnimation> animations;
	public List<GameObject> objectsToReveal;
	public GameObject objectPivot;
	public ParticleEffect poof;
	public AnimateInFromDirection flyInFrom;
	
	
	private bool canInteractWithDoodads;
	private Fiber fiber = new Fiber();
	private bool playIdleAnimation = true;

	void Start()
	{
		// Clamp the bg speech bubble to a max x-axis position
		var position = speechBubble.transform.position;
		position.x = Mathf.Clamp(position.x, -MAX_MAP_X_VALUE, MAX_MAP_X_VALUE);
		speechBubble.transform.position = position;
		
		questionMarkSlab.GetComponent<UITextureQuad>().Color = Color.grey;

		// spine unity reads idle as "Idle" instead of "idle"
		if (character.skeleton.Data.FindAnimation(idleAnimation) == null) {
		    // Without a matching animation, the character's current animation name becomes the
		    // idle one used by PlayRandomAnimation and by the unlock sequence.
		    idleAnimation = character.AnimationName;
		} 

		if (Application.isPlaying)
		{
			GameEventManager.Instance.OnGameEvent += HandleGameEvent;
		}
		SetBubbleText();
		SetDefaultState();
		DoMapViewEnteredCheck();
	}
	
	void OnDestroy()
	{
		GameEventManager.Instance.OnGameEvent -= HandleGameEvent;
		
		fiber.Terminate();
	}
	
	void HandleGameEvent(GameEvent e)
	{
		// FeatureUnlocked and ReferralUnlocked handeled directly from the unlock features after message is showed
	}

	void OnClicked(UIEvent e)
	{
		if (canInteractWithDoodads)
		{
			PlayRandomAnimation();
		}
		else
		{
			// While the bubble or the unlock sequence is still running, further clicks are ignored
			// instead of restarting the fiber.
			if (fiber.IsTerminated)
			{
				fiber.Start(ShowBubble());	
			}
		}
	}

	void DoMapViewEnteredCheck()
	{
		if (unlockType == UnlockType.Booster)
			DoBoosterCheck(false);
		else
			DoFeatureCheck(false);
	}

	void DoBoosterCheck(bool fromUnlockEvent = true)
	{
		// newly unlocked boosters & referral unlocked boosters are already registered at the unlock level ended events
		var isUnlocked = false;
		bool unlockBoosters = SynetroPlayerPrefs.GetBool("MapUnlockedBooster");
		var playUnlockAnimationInFlow = false;
		if (unlockBoosters)
		{
			isUnlocked = true;
			playUnlockAnimationInFlow = false;
		}
		else
		{
			if (isUnlocked && fromUnlockEvent)
			{
				playUnlockAnimationInFlow = true;
			}
		}
		ToggleUnlockedStatus(isUnlocked, playUnlockAnimationInFlow);
	}

	void DoFeatureCheck(bool fromUnlockEvent = true)
	{
		var isUnlocked = false;
		// The key joins the fixed prefix with the enum member's name, and a missing key reads as
		// locked.
		var unlockFeature = SynetroPlayerPrefs.GetBool("MapUnlockedFeature" + featureType.ToString(),false);
		var playUnlockAnimationInFlow = false;
		if (unlockFeature)
		{
			isUnlocked = true;
			playUnlockAnimationInFlow = false;
		}
		ToggleUnlockedStatus(isUnlocked, playUnlockAnimationInFlow);
	}
	
	void ToggleUnlockedStatus(bool isUnlocked, bool playUnlockAnimation)
	{
		// A locked result changes nothing here, because SetDefaultState already shows the locked
		// look.
		if (isUnlocked)
		{
			if (playUnlockAnimation)
			{
				fiber.Start(PlayUnlockAnimation());
			}
			else
			{
				questionMarkSlab.gameObject.SetActive(!isUnlocked);
				objectsToReveal.ForEach(o => o.SetActive(isUnlocked));
				canInteractWithDoodads = isUnlocked;
				speechBubble.gameObject.SetActive(false);
				PlayRandomAnimation();
				if (character.GetComponent<HoverAnimation>())
				{
					// Each unlocked doodad gets its own hover amplitude between 8 and 12 and
					// frequency between 2 and 6, so neighbours do not bob in step.
					character.GetComponent<HoverAnimation>().amplitude = UnityEngine.Random.Range(8f, 12f);
					character.GetComponent<HoverAnimation>().frequency = UnityEngine.Random.Range(2f, 6f);
				}
			}
		}
	}
	
	void SetBubbleText()
	{
		string title = string.Empty;
		if (this.unlockType == UnlockType.Booster)
		{
			title = L.Get("Unlock Booster");
		}
		else
		{
			title = L.Get("Unlock Feature");
		}
		titleLable.text = title;
		bodyLabel.text = L.Get("Complete Level");

		if (unlockType != UnlockType.Booster)
		{
			// The label shows one level below the unlock level, which is the level to complete.
			// Daily quests that require level 10 come back as 12 from GameFeaturesManager and show
			// 11. Boosters leave this label unchanged.
			levelRequirementLabel.text = (GameFeaturesManager.GetUnlockLevelForGameFeature(featureType) - 1).ToString();
		}
	}

	void SetDefaultState()
	{
		questionMarkSlab.gameObject.SetActive(true);
		objectsToReveal.ForEach(o => o.SetActive(false));
		canInteractWithDoodads = false;
		speechBubble.gameObject.SetActive(false);
	}

	IEnumerator PlayUnlockAnimation()
	{
		//Disable inputs
		UICamera.DisableInput();
		
		int nrOfBlinks = 5;
		float blinkDuration = 1.0f;
		
		UITextureQuad texture = questionMarkSlab.GetComponent<UITextureQuad>();
		
		for (int i = 0; i < nrOfBlinks; i++) {
			// Each pass fades the slab from grey to white over half the current blink duration,
			// and that duration then drops by 0.15, giving passes of 0.5, 0.425, 0.35, 0.275 and
			// 0.2 seconds.
			yield return FiberAnimation.Animate(0.5f*blinkDuration, null, (t) => texture.Color = Color.Lerp(Color.gray, Color.white, t));
			blinkDuration -= 0.15f;
		}
		
		questionMarkSlab.gameObject.SetActive(false);
		
		if (objectPivot) {
			objectPivot.SetActive(true);
		}
		canInteractWithDoodads = true;
		speechBubble.gameObject.SetActive(false);
		if (objectPivot) {
			// Setting zero scale here means the pivot, activated above, starts collapsed for the
			// scale-in.
			objectPivot.transform.localScale = Vector3.zero;
			yield return FiberAnimation.ScaleTransform(objectPivot.transform, Vector3.zero, Vector3.one, SingletonAsset<CurvesDatabase>.Instance.viewSlideIn, 0.5f);
		}

		if (character)
		{
			character.gameObject.SetActive(true);
			if (playIdleAnimation) {
				character.state.SetAnimation(0, idleAnimation, true);
			}

			if (flyInFrom != AnimateInFromDirection.None) {
				int flyInModifier = flyInFrom == AnimateInFromDirection.Left? -1 : 1;
				var targetPos = characterPivot.transform.localPosition;
				// The character starts off screen on the chosen side at x = (Screen.width + 200)
				// times -1 or 1, for example -1280 from the left on a screen 1080 pixels wide, and
				// moves to its placed position.
				yield return FiberAnimation.MoveLocalTransform(characterPivot.transform, new Vector3(Screen.width*flyInModifier + 200*flyInModifier, targetPos.y, targetPos.z), targetPos);
				if (character.GetComponent<HoverAnimation>()) {
					character.GetComponent<HoverAnimation>().amplitude = 0;
					character.GetComponent<HoverAnimation>().frequency = 0;
				}
				PlayRandomAnimation();
				if (character.GetComponent<HoverAnimation>())
				{
					character.GetComponent<HoverAnimation>().amplitude = UnityEngine.Random.Range(8f, 12f);
					character.GetComponent<HoverAnimation>().frequency = UnityEngine.Random.Range(2f, 6f);
				}
			}			
		}
		
		//Enable inputs
		UICamera.EnableInput();
	}
	
	void PlayRandomAnimation()
	{
		if (!playRandomAnimation) {
			return;
		}

		// Every skeleton animation except the idle one is a candidate. One is picked at random and
		// played once on track 0, and the looping idle is queued behind it so the character
		// returns to idle.
		var nonIdleAnimations = new List<string>();
		foreach (var animation in character.skeleton.Data.Animations) {
            if(animation.Name != idleAnimation) {
                nonIdleAnimations.Add(animation.Name);
            }   
		}
		if (character)
		{
			if (nonIdleAnimations.Count > 0) {
				character.state.SetAnimation(0, nonIdleAnimations[UnityEngine.Random.Range(0, nonIdleAnimations.Count)], false);
			}
			if (playIdleAnimation) {
				character.state.AddAnimation(0, idleAnimation, true, 0f);
			}
		}
	}

	private IEnumerator ShowBubble()
	{
		yield return new Fiber.OnExit(() =>
		{
			speechBubble.gameObject.SetActive(false);
		});
		
		speechBubble.gameObject.SetActive(true);
		
		yield return FiberAnimation.ScaleTransform(speechBubble, Vector3.zero, Vector3.one, SingletonAsset<CurvesDatabase>.Instance.viewScaleIn);
		yield return FiberHelper.Wait(3.0f);
		yield return FiberAnimation.ScaleTransform(speechBubble, Vector3.one, Vector3.zero, SingletonAsset<CurvesDatabase>.Instance.viewSlideOut, .2f);
	}
}
