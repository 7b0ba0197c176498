using UnityEngine;

/// <summary>
/// A finger pointing the way on the board.
/// </summary>
public class TutorialFinger : MonoBehaviour
{
    private Vector3 from;
    private Vector3 to;
    private float duration;
    private float time;

    /// <summary>
    /// Slides from one position to the other in the duration, again and again.
    /// </summary>
    public void StartAnimation(Vector3 from, Vector3 to, float duration)
    {
        this.from = from;
        this.to = to;
        this.duration = duration;
        time = 0;
    }

    private void Update()
    {
        if (duration <= 0) return;
        time += Time.deltaTime;
        transform.position = Vector3.LerpUnclamped(from, to, time % duration / duration);
    }
}
