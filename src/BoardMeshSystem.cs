using UnityEngine;
using System.Collections.Generic;
using Opencoding.Console;

/// <summary>
/// Rebuilds the board edge mesh whenever cells are added or removed, at most once per Update.
/// </summary>
public class BoardMeshSystem : ECS.System {

    // If this flag is set, the edge will be rebuilt on the next Update().
    private bool isDirty;

    // The game object that holds the mesh renderer and the mesh filter.
    private GameObject meshObject;

    // The mesh where we create the edge.
    private Mesh mesh;

    // The mesh builder with which we create the geometry for the edge.
    private MeshBuilder builder;

    // The size of a tile in board space coordinates.
    private Vector2 tileSize;

    // The set of points where tiles are located.
    // Kept here to avoid allocation at each update.
    private HashSet<Point> cellPoints;

    private CameraSystem cameraSystem;

    // When the edge mesh is created, this event is triggered.
    public event System.Action<GameObject> MeshObjectCreated;

    /// The UV coordinates for the edge texture.
    private static Vector2 textureCoords = new Vector2(0.0f, .7f);

    /// Directions that represent adjacency.
    private static Point[] directions = new Point[] {
        new Point( 1,  0),
        new Point( 1, -1),
        new Point( 0, -1),
        new Point(-1, -1),
        new Point(-1,  0),
        new Point(-1,  1),
        new Point( 0,  1),
        new Point( 1,  1)
    };

    /// Thickness of the edge walls, as a fraction of a half space unit.
    private float edgeWidth = 0.05f;

    protected override void SetComponentTypes(ECS.System.ComponentList components)
    {
        components.Add<BoardPosition>()
                  .Add<Cell>();
    }

    public override void Initialize(ECS.World world) {
        builder = new MeshBuilder();
        cellPoints = new HashSet<Point>();
        cameraSystem = world.GetSystem<CameraSystem>();
    }

    protected override void EntityAdded(ECS.Entity e) {
        isDirty = true;
        cellPoints.Add(e.GetComponent<BoardPosition>().Position);
    }

    protected override void EntityRemoved(ECS.Entity e)
    {
        cellPoints.Remove(e.GetComponent<BoardPosition>().Position);
        isDirty = true;
    }

    public override void Update(float dt) {
        if (!isDirty) {
            return;
        }
        isDirty = false;
        if (meshObject == null) {

            mesh = new Mesh();
            meshObject = new GameObject("_BoardMesh");
            var meshFilter = meshObject.AddComponent<MeshFilter>();
            var meshRenderer = meshObject.AddComponent<MeshRenderer>();
            meshFilter.sharedMesh = mesh;
            if (MeshObjectCreated != null) {
                MeshObjectCreated(meshObject);
            }
        }

        // Uses a fixed 100-unit cell and no offset; callers wanting another size or background
        // call CreateEdge directly.
        CreateEdge(Vector2.one * CameraSystem.SCALE, Vector3.zero, null);
    }

    public override void Destroy() {
        if (meshObject != null) {
            // Destroy is deferred and only valid in play mode; DestroyImmediate is needed in the
            // editor.
            if (Application.isPlaying) {
                Object.Destroy(meshObject);
                Object.Destroy(mesh);
            } else {
                Object.DestroyImmediate(meshObject);
                Object.DestroyImmediate(mesh);
            }
        }
    }

    bool IsTileAtPosition(Point p) {
        return cellPoints.Contains(p);
    }

    bool IsTileAtDirection(Point position, int direction) {
        return IsTileAtPosition(GetPositionFromDirection(position, direction));
    }

    Point GetPositionFromDirection(Point position, int direction) {

        // Wraps any integer direction into 0..7, e.g. -1 becomes 7 and 9 becomes 1, so corner code
        // can use i*2+2 for i = 3.
        while (direction < 0) {
            direction += directions.Length;
        }
        direction %= directions.Length;

        return new Point(
            position.x + directions[direction].x,
            position.y + directions[direction].y
            );
    }

    /// Returns all tile positions that are empty, but have at least
    /// one non-empty tile adjacent to them. These positions are those
    /// that will contain part of the wall.
    HashSet<Point> FindEdges() {

        // find all positions that are relevant for board edges
        var edges = new HashSet<Point>();
        foreach (var p in cellPoints) {
            // we want to check all adjacent directions
            for (int x = -1; x <= 1; ++x) {
                for (int y = -1; y <= 1; ++y) {
                    Point other = p;
                    other.x += x;
                    other.y += y;
                    if (x == 0 && y == 0) {
                        continue;
                    }
                    if (!IsTileAtPosition(other)) {
                        edges.Add(other);
                    }
                }
            }

        }
        return edges;
    }

    void DrawQuadAtPosition(Point p) {
        var trs = Matrix4x4.TRS(
            new Vector3(p.x, p.y, 0),
            Quaternion.identity,
            Vector3.one
            );
        builder.AddQuad(ref trs, new Vector2(0.5f, 0.5f), new Rect(0, 0, 1, 1), Color.white);
    }

    void DrawPartialQuadAtPosition(Point p, int rotation, float size) {
        var trs = Matrix4x4.TRS(
            new Vector3(p.x, p.y, 0),
            Quaternion.Euler(0, 0, -90 * rotation),
            Vector3.one
            );
        // Shifts the quad so a partial quad of size 0.25 hugs the cell's near side: centre -0.375,
        // half width 0.125.
        trs *= Matrix4x4.TRS(new Vector3(-0.5f + 0.5f * size, 0, 0), Quaternion.identity, Vector3.one);
        builder.AddQuad(ref trs, new Vector2(0.5f * size, 0.5f), new Rect(0, 0, 1, 1), Color.white);
    }
    void AddStraightEdge(Point p, int rotation) {

        var trs = Matrix4x4.TRS(
            new Vector3(p.x, p.y, 0),
            Quaternion.Euler(0, 0, -90 * rotation),
            Vector3.one
            );
        // Places a strip of width 2*edgeWidth flush against the side shared with the tile in this
        // rotated direction.
        trs *= Matrix4x4.TRS(new Vector3(0.5f - edgeWidth, 0, 0), Quaternion.identity, Vector3.one);
        builder.AddQuad(
            ref trs, new Vector2(edgeWidth, 0.5f),
            new Rect(textureCoords.x, 0, textureCoords.y - textureCoords.x, 1), Color.white);

    }

    void AddGravityLineEdge(Point p, int rotation) {

        var trs = Matrix4x4.TRS(
                      new Vector3(p.x, p.y, 0),
                      Quaternion.Euler(0, 0, -90 * rotation),
                      Vector3.one
                  );
        trs *= Matrix4x4.TRS(new Vector3(0.5f, -0.25f, 0), Quaternion.identity, Vector3.one);
        builder.AddQuad(
            ref trs, new Vector2(edgeWidth, 0.25f),
            new Rect(textureCoords.x, 0, textureCoords.y - textureCoords.x, 1), Color.white);
        trs = Matrix4x4.TRS(
                  new Vector3(p.x, p.y, 0),
                  Quaternion.Euler(0, 0, -90 * rotation),
                  Vector3.one
              );
        trs *= Matrix4x4.TRS(new Vector3(0.5f, +0.25f, 0), Quaternion.identity, Vector3.one);
        builder.AddQuad(
            ref trs, new Vector2(edgeWidth, 0.25f),
            new Rect(textureCoords.x, 0, textureCoords.y - textureCoords.x, 1), Color.white);

    }

    // Draws a full cell quad whose UVs follow the board coordinates.
    void DrawWorldUVQuadAtPosition(Point p) {
        var trs = Matrix4x4.TRS(
            new Vector3(p.x, p.y, 0),
            Quaternion.identity,
            Vector3.one
            );
        builder.AddQuad(ref trs, new Vector2(0.5f, 0.5f), new Rect(p.x, p.y, 1, 1), Color.white);
    }

    void AddCurvedCorner(Point p, int rotation, int segments=6) {
        var trs = Matrix4x4.TRS(
                      new Vector3(p.x, p.y, 0),
                      Quaternion.Euler(0, 0, -90 * rotation),
                      Vector3.one
                  );
        // Six segments split the quarter circle into 15-degree slices around the cell's corner.
        float angleStep = (Mathf.PI / 2) / segments;
        float angle = -Mathf.PI / 2;
        Vector3 centerVertex = new Vector3(0.5f, -0.5f, 0);
        // Radius is twice edgeWidth, so the arc matches the outer extent of the straight strips
        // (2*0.05 = 0.1).
        float radius = 2 * edgeWidth;

        float uvStep = (textureCoords.y - textureCoords.x)/ segments;

        for (int i = 0; i < segments; ++i) {
            int currentIndex = builder.vertices.Count;
            float angle0 = angle + angleStep * i;
            float angle1 = angle0 + angleStep;

            float u0 = textureCoords.x + uvStep * i;
            float u1 = u0 + uvStep;
            builder.vertices.Add(trs.MultiplyPoint(centerVertex));
            // The arc's centre takes the strip's inner U and the rim its outer U, matching the
            // straight edge texture across its width.
            builder.uvs.Add(new Vector2(textureCoords.y, u0));
            builder.colors.Add(Color.white);

            Vector3 p0 = centerVertex + new Vector3(radius * Mathf.Sin(angle0), radius * Mathf.Cos(angle0), 0);
            Vector3 p1 = centerVertex + new Vector3(radius * Mathf.Sin(angle1), radius * Mathf.Cos(angle1), 0);

            builder.vertices.Add(trs.MultiplyPoint(p0));
            builder.uvs.Add(new Vector2(textureCoords.x, u0));
            builder.colors.Add(Color.white);
            builder.vertices.Add(trs.MultiplyPoint(p1));
            builder.uvs.Add(new Vector2(textureCoords.x, u1));
            builder.colors.Add(Color.white);

            builder.triangles.Add(currentIndex);
            builder.triangles.Add(currentIndex + 1);
            builder.triangles.Add(currentIndex + 2);
        }
    }

    /// Build the two kind of edges a cell may have.
    void BuildEdgeAtPosition(Point position) {
        // Even directions 0,2,4,6 are the four sides; rotation i turns the base right-side edge by
        // -90*i degrees.
        for (int i = 0; i < 4; ++i) {
            if (IsTileAtDirection(position, i * 2 + 0)) {
                AddStraightEdge(position, i);
            }
        }
        // A curved corner is drawn only when the diagonal has a tile but both adjacent sides are
        // empty, else the straight edges already meet there.
        for (int i = 0; i < 4; ++i) 
            if (IsTileAtDirection(position, i *2 + 1) && 
                !IsTileAtDirection(position, i * 2 + 0) &&
                !IsTileAtDirection(position, i * 2 + 2)) {
                AddCurvedCorner(position, i);
            }

    }

    /// <summary>
    /// Fills this cell and pads each side with a quarter-width strip, skipping neighbours that are
    /// tiles or will hold an edge.
    /// </summary>
    void CreateMaskAtPosition(HashSet<Point> edges, Point position) {
        DrawQuadAtPosition(position);
        for (int i = 0; i < 4; ++i) {
            Point t = GetPositionFromDirection(position, i * 2 + 0);
            if (!IsTileAtPosition(t) && !edges.Contains(t)) {
                DrawPartialQuadAtPosition(t, i, 0.25f);
            }
        }
    }

    /// Creates a mesh for the edges given center of mass of board and a tileSize.
    /// If a background mesh is given, it is filled with a quad for each tile.
    public void CreateEdge(Vector2 tileSize, Vector3 boardCenter, Mesh tilesBackgroundMesh) {

        builder.Clear();
        this.tileSize = tileSize;

        var edges = FindEdges();
        foreach (var position in edges) {
            BuildEdgeAtPosition(position);
        }

        // Cell units are scaled by tileSize and shifted by -boardCenter, so cell (1,0) with size
        // 100 and zero centre lands at x = 100.
        var trsMatrix =
            Matrix4x4.TRS(
                -boardCenter,
                Quaternion.identity,
                new Vector3(this.tileSize.x, this.tileSize.y, 1)
            );
        builder.TransformVertices(ref trsMatrix);
        mesh.Clear();
        builder.ApplyToMesh(mesh);
        builder.Clear();

        // Background quads reuse the same transform so they line up with the edge mesh.
        if (tilesBackgroundMesh != null) {
            builder.Clear();
            foreach (var position in cellPoints) {
                DrawWorldUVQuadAtPosition(position);
            }
            builder.TransformVertices(ref trsMatrix);
            tilesBackgroundMesh.Clear();
            builder.ApplyToMesh(tilesBackgroundMesh);
        }
    }
}
