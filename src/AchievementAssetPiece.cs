/*
 * Counts an event toward the achievement only when its context is a valid entity type whose Id
 * matches PieceType's.
 */
using ECS;

public class AchievementAssetPiece : AchievementAsset
{
    public EntityType PieceType;

    public override bool AllowProgress (GameEvent e)
    {
        EntityType eType = (EntityType)e.context;
        return eType.IsValid && eType.Id == PieceType.Id;
    }
}
