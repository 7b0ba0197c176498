using System;
using UnityEngine;

/// <summary>
/// A level's board as an ECS world: cells and pieces as entities.
/// </summary>
public class LevelSimulation
{
    public ECS.World World { get; private set; }

    public Vector3 WorldPositionFromLocation(Point location)
    {
        throw new NotImplementedException();
    }
}

/// <summary>
/// Passes a tap on the board to the entity under it, when Predicate allows.
/// </summary>
public class ClickSystem : ECS.System
{
    public Predicate<ECS.Entity> Predicate;
    public Action Clicked;

    protected override void SetComponentTypes(ComponentList components)
    {
        components.Add<BoardPosition>();
    }
}

public class CellElement : ECS.Component<CellElement>
{
    public bool IsMega;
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
