// Stand-in for the maker's fiber animations: tweens stepped once per frame of simulated time.
using System;
using System.Collections;
using UnityEngine;

namespace Fibers
{
    public static class FiberAnimation
    {
        /// Calls setter with the curve's value at each frame's share of the duration; a zero duration takes the curve's own length, and a missing or blank curve is linear.
        public static IEnumerator Animate(float duration, AnimationCurve curve, Action<float> setter)
        {
            bool blank = curve == null || curve.keys == null || curve.keys.Length == 0;
            float end = blank ? 1 : curve.keys[curve.keys.Length - 1].time;
            if (duration <= 0) duration = blank ? 0 : end;
            for (float elapsed = 0; elapsed < duration; elapsed += Time.deltaTime)
            {
                float t = elapsed / duration;
                setter(blank ? t : curve.Evaluate(t * end));
                yield return null;
            }
            setter(blank ? 1 : curve.Evaluate(end));
        }

        public static IEnumerator Animate(float duration, Action<float> setter)
        {
            return Animate(duration, null, setter);
        }

        public static IEnumerator MoveLocalTransform(Transform transform, Vector3 from, Vector3 to, AnimationCurve curve = null, float duration = 0)
        {
            return Animate(duration, curve, t => transform.localPosition = LerpNoClamp(from, to, t));
        }

        public static IEnumerator ScaleTransform(Transform transform, Vector3 from, Vector3 to, AnimationCurve curve = null, float duration = 0)
        {
            return Animate(duration, curve, t => transform.localScale = LerpNoClamp(from, to, t));
        }

        public static IEnumerator ShakeDecreasingLocalPosition(Transform transform, float duration, float amplitude, float frequency, float delay = 0)
        {
            return Shake(transform, duration, amplitude, frequency, delay, new Vector3(1, 0.5f, 0));
        }

        /// Shakes along the axis around the start position with an amplitude falling to zero, then puts it back.
        internal static IEnumerator Shake(Transform transform, float duration, float amplitude, float frequency, float delay, Vector3 axis)
        {
            yield return FiberHelper.Wait(delay);
            Vector3 start = transform.localPosition;
            yield return Animate(duration, t => transform.localPosition = start + axis * (amplitude * (1 - t) * Mathf.Sin(2 * Mathf.PI * frequency * t * duration)));
            transform.localPosition = start;
        }

        public static Vector3 LerpNoClamp(Vector3 from, Vector3 to, float t)
        {
            return Vector3.LerpUnclamped(from, to, t);
        }
    }

    /// Shakes the current UI camera, sideways or up and down.
    public static class CameraShaker
    {
        public static IEnumerator ShakeDecreasing(float duration, float amplitude, float frequency, float delay = 0, bool horizontal = true)
        {
            var camera = UICamera.CurrentCamera;
            if (camera == null) return FiberHelper.Wait(delay + duration);
            return FiberAnimation.Shake(camera.transform, duration, amplitude, frequency, delay, horizontal ? Vector3.right : Vector3.up);
        }
    }
}
