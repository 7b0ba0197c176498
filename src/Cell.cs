/// <summary>
/// Marks an entity as a board cell that pieces can stand on.
/// </summary>
public class Cell : ECS.Component<Cell>
{
}
