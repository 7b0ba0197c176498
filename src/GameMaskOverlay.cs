using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Darkens the screen but for the cutouts over what a tutorial step points at.
/// </summary>
public class GameMaskOverlay
{
    private LevelSimulation levelSimulation;

    public static GameMaskOverlay Instance { get; private set; }

    /// <summary>
    /// Shown, darkening the screen.
    /// </summary>
    public bool IsEnabled { get; private set; }

    public List<MaskOverlayCutout> Cutouts { get; private set; } = new List<MaskOverlayCutout>();

    /// <summary>
    /// The latest overlay initialized is the instance.
    /// </summary>
    public void Initialize(Camera camera, LevelSimulation levelSimulation)
    {
        this.levelSimulation = levelSimulation;
        Instance = this;
    }

    public void Enable()
    {
        IsEnabled = true;
    }

    public void Disable()
    {
        IsEnabled = false;
    }

    public void Clear()
    {
        Cutouts.Clear();
    }

    public void HighlightLocation(Transform target)
    {
        CreateCutout(Vector2.zero).WorldPosition = target.position;
    }

    public void HighlightLocation(Point location)
    {
        CreateCutout(Vector2.zero).WorldPosition = levelSimulation.WorldPositionFromLocation(location);
    }

    /// <summary>
    /// The size is the art's, a blank placeholder.
    /// </summary>
    public MaskOverlayCutout CreateCutout(Vector2 size)
    {
        var cutout = new MaskOverlayCutout();
        Cutouts.Add(cutout);
        return cutout;
    }

    /// <summary>
    /// A tap on the target gets through while the overlay is off, or where a cutout stands over it.
    /// </summary>
    public bool Allows(Transform target)
    {
        return !IsEnabled || Cutouts.Exists(c => c.WorldPosition == target.position);
    }

    public void RemoveCutout(MaskOverlayCutout cutout)
    {
        Cutouts.Remove(cutout);
    }

    public void RemoveAllCutouts()
    {
        Cutouts.Clear();
    }

    public void Destroy()
    {
        if (Instance == this) Instance = null;
    }
}
