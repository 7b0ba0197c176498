/*
 * Plays the level-result star reveal. Initialize records each star's resting position and hides
 * everything. AnimateStars then runs one Animate coroutine per earned star, all in parallel on a
 * private manual FiberRunner, and the caller's coroutine steps that runner once per frame until it
 * is done. Each star waits its stagger delay, flies from its start transform to the recorded
 * position while scaling up and fading in, and on impact fires glitter, confetti and a camera
 * shake. Timings and curves come from the shared level visuals asset.
 */
#pragma warning disable 649

using UnityEngine;
using System.Collections;
using System;
using Fibers;
using NinjaUI;

public class AnimatingStars : MonoBehaviour
{
  [Serializable]
  public class AnimatedStar
  {
    public UIWidget star;
    public UIWidget glow;
    public Transform start;
    public ColorPulsator colorPulsator;
    public ParticleSystem starGlitter;
    public ParticleSystem confetti;
    public ParticleSystem shinyGlitter;

    /// <summary>
    /// Captured by Initialize from the star's placement, so Animate must run after Initialize or
    /// the star flies to the default zero position.
    /// </summary>
    Vector3 endPosition;

    public void SetActive(bool active)
    {
      star.gameObject.SetActive(active);
    }

    public void Initialize()
    {
      endPosition = star.transform.localPosition;

      SetActive(false);
    }

    public IEnumerator Animate(float delay, Action starHit)
    {
      var v = SingletonAsset<LevelVisuals>.Instance.levelResultVisuals;

      yield return FiberHelper.Wait(delay);

      SetActive(true);

      // Pulsing is paused while the curves drive the star's color, and turned back on only after
      // every parallel animation has ended.
      colorPulsator.enabled = false;
      yield return FiberHelper.RunParallel(
      FiberHelper.RunDelayed(v.starHitDelay, () =>
      {
        starGlitter.Play();
        confetti.Play();
        starHit();
      }),
      FiberAnimation.MoveLocalTransform(star.transform, start.localPosition, endPosition, v.starMoveCurve),
      FiberAnimation.ScaleTransform(star.transform, Vector3.zero, Vector3.one, v.starScaleCurve),
      FiberAnimation.Animate(0, v.starColorCurve, (t) => { star.Color = Color.Lerp(new Color(0.5f, 0.5f, 0.5f, 0.5f), new Color(1f, 1f, 1f, 0.5f), t); }),
      FiberAnimation.Animate(0, v.glowCurve, (t) => { glow.Alpha = t; })
      );
      colorPulsator.enabled = true;
    }
  }

  [SerializeField] SoundReference starSound;
  [SerializeField] AnimatedStar[] stars;

  public void Initialize()
  {
    for (int i = 0; i < stars.Length; i++)
    {
      stars[i].Initialize();
    }

    gameObject.SetActive(false);
  }

  public IEnumerator AnimateStars(int starCount)
  {
    gameObject.SetActive(true);

    // Nothing advances this runner except the Step calls in the loop below. The camera shakes
    // queued by star hits also run on it, so that loop steps them too.
    FiberRunner fiberRunner = new FiberRunner(FiberBucket.Manual);
    starSound.Sound.ResetSequential();

    var v = SingletonAsset<LevelVisuals>.Instance.levelResultVisuals;

    // starCount must not exceed the number of stars; zero gives an empty run that finishes at once.
    IEnumerator[] enums = new IEnumerator[starCount];
    for (int i = 0; i < starCount; i++)
    {
      // Delays are counted from the same start because the stars run in parallel. The first star
      // waits 0, the second starAnimationDuration, and every later star starAnimationDuration2.
      // With four stars, the third and fourth share one delay.
      enums[i] = stars[i].Animate(i == 0 ? 0 : (i == 1 ? v.starAnimationDuration : v.starAnimationDuration2), () => {
        fiberRunner.Run(CameraShaker.ShakeDecreasing(0.3f, 10f, 20f), false);
      });
    }
    fiberRunner.Run(FiberHelper.RunParallel(enums), false);

    while (true)
    {
      fiberRunner.Step();
      if (fiberRunner.IsDone())
        break;
      yield return null;
    }
  }
}
