/*
 * Builds an ECS world from a level's text board. The constructor registers the camera, board mesh
 * and click systems, then scans the rows. For every character other than '.', it adds a cell
 * entity and a piece entity at the same location. The query methods scan World.Entities linearly,
 * matching by component and BoardPosition.
 */
using ECS;
using UnityEngine;

/// <summary>
/// A level's board as an ECS world: cells and pieces as entities.
/// </summary>
public class LevelSimulation
{
    public const char PowerPiece = '*';
    private const string Colours = "RGBY";

    public LevelSimulation(Level level)
    {
        World = new World();
        World.AddSystem(new CameraSystem());
        World.AddSystem(new BoardMeshSystem());
        World.AddSystem(new ClickSystem());
        int height = level.board.Count;
        for (int row = 0; row < height; row++)
        {
            for (int x = 0; x < level.board[row].Length; x++)
            {
                char c = level.board[row][x];
                if (c == '.') continue;
                // Text rows run top to bottom but y runs upward, so the row is flipped: with 5
                // rows, row 0 gets y 4 and row 4 gets y 0.
                var location = new Point(x, height - 1 - row);
                World.AddEntity(new Entity().AddComponent(new BoardPosition { Position = location }).AddComponent(new Cell()));
                AddPiece(location, c);
            }
        }
    }

    public World World { get; private set; }

    public CameraSystem CameraSystem { get { return World.GetSystem<CameraSystem>(); } }

    public Vector3 WorldPositionFromLocation(Point location)
    {
        return CameraSystem.LogicToWorld(location);
    }

    public bool IsCell(Point location)
    {
        // Assumes every entity with a Cell also has a BoardPosition.
        return World.Entities.Exists(e => e.GetComponent<Cell>() != null && e.GetComponent<BoardPosition>().Position == location);
    }

    public Entity PieceAt(Point location)
    {
        // Returns the first piece at the location, or the default value when no piece is there.
        return World.Entities.Find(e => e.GetComponent<CellElement>() != null && e.GetComponent<BoardPosition>().Position == location);
    }

    /// <summary>
    /// A piece of the colour letter, or a power piece for '*'; its colour is its entity type.
    /// </summary>
    public Entity AddPiece(Point location, char colour)
    {
        var piece = new Entity()
            .AddComponent(new BoardPosition { Position = location })
            .AddComponent(new CellElement { Type = new EntityType { Id = Colours.IndexOf(colour) + 1 } })
            .AddComponent(new Renderable());
        // Exactly one of Power or Collectable is added, so systems can tell power pieces from
        // ordinary ones.
        if (colour == PowerPiece) piece.AddComponent(new Power());
        else piece.AddComponent(new Collectable());
        return World.AddEntity(piece);
    }
}

public class Collectable : ECS.Component<Collectable>
{
}

public class Power : ECS.Component<Power>
{
}

public class Renderable : ECS.Component<Renderable>
{
    public GameObject GameObject;
}
