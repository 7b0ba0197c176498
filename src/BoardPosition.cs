/// <summary>
/// Where an entity stands on the board.
/// </summary>
public class BoardPosition : ECS.Component<BoardPosition>
{
    public Point Position;
}
