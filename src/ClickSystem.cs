using System;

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

    /// <summary>
    /// The piece at the location when a tap on it is allowed, else null.
    /// </summary>
    public ECS.Entity Click(Point location)
    {
        var entity = Entities.Find(e => e.GetComponent<CellElement>() != null && e.GetComponent<BoardPosition>().Position == location);
        if (entity == null || (Predicate != null && !Predicate(entity)))
        {
            return null;
        }
        if (Clicked != null) Clicked();
        return entity;
    }
}
