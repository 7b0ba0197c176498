/// <summary>
/// A piece standing on a cell; its type is its colour.
/// </summary>
public class CellElement : ECS.Component<CellElement>
{
    public bool IsMega;
    public ECS.EntityType Type;
}
