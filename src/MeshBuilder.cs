using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Collects quads and triangles in lists and writes them to a mesh in one go.
/// </summary>
public class MeshBuilder
{
    public List<Vector3> vertices = new List<Vector3>();
    public List<Vector2> uvs = new List<Vector2>();
    public List<Color> colors = new List<Color>();
    public List<int> triangles = new List<int>();

    /// <summary>
    /// Adds a quad of the given half size around the transform's origin, with its UVs spanning uvRect.
    /// </summary>
    public void AddQuad(ref Matrix4x4 trs, Vector2 halfSize, Rect uvRect, Color color)
    {
        int first = vertices.Count;
        vertices.Add(trs.MultiplyPoint(new Vector3(-halfSize.x, -halfSize.y, 0)));
        vertices.Add(trs.MultiplyPoint(new Vector3(-halfSize.x, halfSize.y, 0)));
        vertices.Add(trs.MultiplyPoint(new Vector3(halfSize.x, halfSize.y, 0)));
        vertices.Add(trs.MultiplyPoint(new Vector3(halfSize.x, -halfSize.y, 0)));
        uvs.Add(new Vector2(uvRect.xMin, uvRect.yMin));
        uvs.Add(new Vector2(uvRect.xMin, uvRect.yMax));
        uvs.Add(new Vector2(uvRect.xMax, uvRect.yMax));
        uvs.Add(new Vector2(uvRect.xMax, uvRect.yMin));
        for (int i = 0; i < 4; i++)
        {
            colors.Add(color);
        }
        triangles.AddRange(new[] { first, first + 1, first + 2, first, first + 2, first + 3 });
    }

    public void TransformVertices(ref Matrix4x4 trs)
    {
        for (int i = 0; i < vertices.Count; i++)
        {
            vertices[i] = trs.MultiplyPoint(vertices[i]);
        }
    }

    public void ApplyToMesh(Mesh mesh)
    {
        mesh.vertices = vertices.ToArray();
        mesh.uv = uvs.ToArray();
        mesh.colors = colors.ToArray();
        mesh.triangles = triangles.ToArray();
    }

    public void Clear()
    {
        vertices.Clear();
        uvs.Clear();
        colors.Clear();
        triangles.Clear();
    }
}
