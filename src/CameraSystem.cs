/*
 * Scales and places the Root transform so that the bounding box of every BoardPosition entity fits
 * inside the BoardArea UI element with uniform scale, centred along the axis that has spare room.
 * Setting BoardArea or calling MakeDirty sets the dirty flag. Update refits only when Root is set,
 * entities exist and that flag is set. The conversion helpers map cell points to visual space,
 * where each cell is SCALE units wide and centred on a multiple of SCALE.
 */
using UnityEngine;
using Opencoding.Console;

public class CameraSystem : ECS.System {
    // Size of a full board space cell.
    public const float SCALE = 100;

    // Half of a board space cell.
    private const float SCALE_HALF = SCALE/2;

    /// If this flag is set, the next Update() will recompute
    /// positions of root and board area.
    private bool isDirty;

    public Transform Root { get; set;}
    private UIElement boardArea;

    public UIElement BoardArea
    {
        set {
            boardArea = value;
            isDirty = true;
        }
        get {
            return boardArea;
        }
    }

    public void MakeDirty() {
        isDirty = true;
    }

    protected override void SetComponentTypes(ECS.System.ComponentList components) {
        components.Add<BoardPosition>();
    }

    public override void Update(float dt) {
        if ((Root == null)) {
            return;
        }

        if(Entities.Count == 0) {
            return;
        }

        // The flag is cleared only when a refit actually runs, so a request made while Root is
        // unset or there are no entities is kept for a later frame.
        if (!isDirty) {
            return;
        }
        isDirty = false;

        Point min = Entities[0].GetComponent<BoardPosition>().Position;
        Point max = min;
        foreach (var entity in Entities) {
            Point p = entity.GetComponent<BoardPosition>().Position;
            min.x = Mathf.Min(p.x, min.x);
            min.y = Mathf.Min(p.y, min.y);
            max.x = Mathf.Max(p.x, max.x);
            max.y = Mathf.Max(p.y, max.y);
        }
        var visualMin = LogicToVisual(min);
        var visualMax = LogicToVisual(max);
        // Positions are cell centres, so the box grows by half a cell on each side; cells (0,0) to
        // (3,1) give the box (-50,-50) to (350,150).
        visualMin -= Vector2.one * SCALE_HALF;
        visualMax += Vector2.one * SCALE_HALF;

        // The scale is reset first so that RootToWorld measures the board's unscaled world size.
        Root.localScale = Vector3.one;
        var boardWorldMin = RootToWorld(visualMin);
        var boardWorldMax = RootToWorld(visualMax);
        var boardWorldSize = (Vector2) (boardWorldMax - boardWorldMin);
        var halfAreaSize = new Vector3(boardArea.Size.x*0.5f, boardArea.Size.y*0.5f, 0);

        var worldMin = boardArea.transform.TransformPoint(-halfAreaSize);
        var worldMax = boardArea.transform.TransformPoint(halfAreaSize);
        var worldSize = (Vector2) (worldMax - worldMin);

        var boardRootMin = new Vector3(visualMin.x, visualMin.y, 0);
        var boardAspect = boardWorldSize.Aspect();
        var worldAspect = worldSize.Aspect();

        // When the board's Aspect() is larger than the area's, the width limits the fit; otherwise
        // the height does.
        if (boardAspect > worldAspect) {
            var scale = worldSize.x / boardWorldSize.x;
            Root.localScale = Vector3.one * scale;
            // The box's minimum corner goes to the area's minimum corner, and half of the unused
            // height is added to centre the board vertically.
            Root.position = worldMin - boardRootMin * scale + new Vector3(0, worldSize.y * .5f - boardWorldSize.y * 0.5f * scale, 0);
        } else {
            var scale = worldSize.y / boardWorldSize.y;
            Root.localScale = Vector3.one * scale;
            Root.position = worldMin - boardRootMin * scale + new Vector3(worldSize.x * .5f - boardWorldSize.x * 0.5f * scale, 0, 0);
        }
    }

    /// Returns the position in the possibly infinite visual coordinates that represents this cell.
    public Vector2 LogicToVisual(Point p) {
        return new Vector2(p.x * SCALE, p.y * SCALE);
    }

    public Point VisualToLogic(Vector2 p) {
        // Cell boundaries lie at odd multiples of SCALE_HALF: x=149 gives floor(1.99)=1, x=150
        // gives 2, and x=-51 gives -1.
        return new Point(
            Mathf.FloorToInt((p.x + SCALE_HALF) / SCALE), 
            Mathf.FloorToInt((p.y + SCALE_HALF) / SCALE)
        );
    }


    /// Position in a space relative to board root.
    public Vector2 WorldToRoot(Vector3 worldPosition) {
        // Without a Root, root space and world space are treated as the same.
        if (Root == null) {
            return worldPosition;
        }
        return Root.InverseTransformPoint(worldPosition);
    }

    /// Position in Unity world from a position in a space relative to board root.
    public Vector3 RootToWorld(Vector2 rootPosition) {
        if (Root == null) {
            return rootPosition;
        }
        return Root.TransformPoint(rootPosition);
    }

    /// Unity world position of a cell position.
    public Vector3 LogicToWorld(Point p) {
        var v = LogicToVisual(p);
        if (Root == null) {
            return v;
        }
        return Root.TransformPoint(v);
    }
}
