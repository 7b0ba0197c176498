public class BoosterMetaData : InventoryItemMetaData
{
    public string PreGameShopItemIdentifier;
    /// <summary>
    /// The level index whose unlocking unlocks the booster; 0 for one the player has from the start.
    /// </summary>
    public int UnlockLevelIndex;
}

public class GFTBoosterMetaData : BoosterMetaData
{
}

public class TicketMetaData : InventoryItemMetaData
{
    public string IconSpriteName;
}
