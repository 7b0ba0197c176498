// Stand-in for the maker's extension methods.
using UnityEngine;

public static class VectorExtensions
{
    /// Width over height.
    public static float Aspect(this Vector2 v)
    {
        return v.x / v.y;
    }
}
