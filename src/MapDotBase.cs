using UnityEngine;

/// <summary>
/// A dot on a map that stands for a level.
/// </summary>
public abstract class MapDotBase : MonoBehaviour
{
    public abstract int LevelId { get; set; }

    public abstract bool IsCompleted { get; }

    public abstract bool IsUnlocked { get; }

    /// <summary>
    /// The streamer that spawned the dot.
    /// </summary>
    public MapStreamer Streamer { get; set; }

    public abstract void Initialize();

    public abstract void UpdateUI();

    /// <summary>
    /// The dot's UIButton calls this on a tap.
    /// </summary>
    private void Clicked(UIEvent e)
    {
        Streamer.OnDotClicked(this);
    }
}
