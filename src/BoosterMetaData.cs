public class BoosterMetaData : InventoryItemMetaData
{
    public string PreGameShopItemIdentifier;
}

public class GFTBoosterMetaData : BoosterMetaData
{
}

public class TicketMetaData : InventoryItemMetaData
{
    public string IconSpriteName;
}
