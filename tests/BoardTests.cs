/*
 * Tests the board's view: the edge mesh that BoardMeshSystem rebuilds as cells come and go, how
 * CameraSystem fits the board into a UI area and maps points back to cells, and how GameObjectPool
 * reuses objects. The assembly attribute turns off parallel test runs, because the static Engine
 * and static fields such as Counted.awoken are shared by every test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BoardTests
{
    private static ECS.Entity AddCell(ECS.World world, int x, int y)
    {
        return world.AddEntity(new ECS.Entity().AddComponent(new BoardPosition { Position = new Point(x, y) }).AddComponent(new Cell()));
    }

    [Fact]
    public void EdgeMeshRingsExactlyTheCellsAndFollowsThem()
    {
        var world = new ECS.World();
        world.AddSystem(new CameraSystem());
        var edges = world.AddSystem(new BoardMeshSystem());
        GameObject meshObject = null;
        edges.MeshObjectCreated += go => meshObject = go;

        AddCell(world, 0, 0);
        Assert.Null(meshObject);
        world.Update(0);
        var mesh = meshObject.GetComponent<MeshFilter>().sharedMesh;
        // Four straight walls of four vertices and four six-slice corners of three.
        Assert.Equal(4 * 4 + 4 * 6 * 3, mesh.vertices.Length);
        // A single cell spans -50 to 50, so every vertex lies on its edge or up to 10 units
        // outside it.
        Assert.All(mesh.vertices, v => Assert.InRange(Mathf.Max(Mathf.Abs(v.x), Mathf.Abs(v.y)), 49.99f, 60.01f));

        var second = AddCell(world, 1, 0);
        world.Update(0);
        // The second cell adds one wall above and one below, giving 6 × 4 + 72 = 96 vertices; its
        // right edge at 150 plus the 10-unit border gives 160.
        Assert.Equal(6 * 4 + 4 * 6 * 3, mesh.vertices.Length);
        Assert.Equal(160f, mesh.vertices.Max(v => v.x), 3);

        world.RemoveEntity(second);
        world.Update(0);
        Assert.Equal(60f, mesh.vertices.Max(v => v.x), 3);

        world.Destroy();
        Engine.RunFrame();
        // Destroy takes effect only when RunFrame ends the frame; the stub's == counts a destroyed
        // object as null, which Assert.Null, checking the raw reference, would not.
        Assert.True(meshObject == null);
    }

    private static (Vector3 min, Vector3 max) Fit(Vector2 areaSize, params Point[] cells)
    {
        var world = new ECS.World();
        var camera = world.AddSystem(new CameraSystem());
        foreach (var p in cells) AddCell(world, p.x, p.y);
        camera.Root = new GameObject("Root").transform;
        var area = new GameObject("Area").AddComponent<UIElement>();
        area.Size = areaSize;
        camera.BoardArea = area;
        world.Update(0);
        int maxX = cells.Max(c => c.x), maxY = cells.Max(c => c.y);
        return (camera.RootToWorld(new Vector2(-50, -50)), camera.RootToWorld(new Vector2(maxX * 100 + 50, maxY * 100 + 50)));
    }

    [Fact]
    public void WideBoardFillsTheWidthAndTallBoardTheHeightCentred()
    {
        // Four cells in a row make a 400 × 100 board that fills the 400-wide area at scale 1,
        // centred at ±50; two stacked cells make 100 × 200, scaled by 2 to ±100 by ±200.
        var wide = Fit(new Vector2(400, 400), new Point(0, 0), new Point(3, 0));
        Assert.Equal(new Vector3(-200, -50, 0), wide.min);
        Assert.Equal(new Vector3(200, 50, 0), wide.max);

        var tall = Fit(new Vector2(400, 400), new Point(0, 0), new Point(0, 1));
        Assert.Equal(new Vector3(-100, -200, 0), tall.min);
        Assert.Equal(new Vector3(100, 200, 0), tall.max);
    }

    [Fact]
    public void VisualToLogicRoundsToTheNearestCell()
    {
        var camera = new CameraSystem();
        // Cells are 100 units apart, so -51 falls to cell -1, 149 stays in cell 1, and exactly 50
        // goes to the higher cell.
        Assert.Equal(new Point(0, -1), camera.VisualToLogic(new Vector2(49, -51)));
        Assert.Equal(new Point(1, 1), camera.VisualToLogic(new Vector2(50, 149)));
    }

    private class Counted : MonoBehaviour
    {
        public static int awoken;

        private void Awake() { awoken++; }
    }

    [Fact]
    public void PoolHandsOutActiveObjectsAndAllocatesInBatches()
    {
        var prefab = new GameObject("Piece", typeof(Counted));
        // Reset after the prefab is built, so only the pool's clones are counted.
        Counted.awoken = 0;
        var pool = new GameObjectPool(prefab, 3);

        // The first request makes a batch of three clones; the next two come from it, and the
        // fourth starts a second batch.
        var first = pool.Instantiate();
        Assert.Equal(3, Counted.awoken);
        Assert.True(first.activeSelf);
        var others = new[] { pool.Instantiate(), pool.Instantiate() };
        Assert.Equal(3, Counted.awoken);
        pool.Instantiate();
        Assert.Equal(6, Counted.awoken);

        var parent = new GameObject("Board").transform;
        first.transform.SetParent(parent);
        first.transform.localScale = Vector3.one * 2;
        // A returned object is deactivated and unparented, then handed out before the two unused
        // clones, with its scale back to one.
        pool.Destroy(first);
        Assert.False(first.activeSelf);
        Assert.Null(first.transform.parent);
        var again = pool.Instantiate();
        Assert.Same(first, again);
        Assert.True(again.activeSelf);
        Assert.Equal(Vector3.one, again.transform.localScale);
    }
}
