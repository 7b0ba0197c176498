using UnityEngine;

/// <summary>
/// A hole in the mask overlay, over what a tutorial step points at.
/// </summary>
public class MaskOverlayCutout
{
    public Vector3 WorldPosition;
}
