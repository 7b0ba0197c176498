// Stand-in for in-app purchases and the shop: nothing is ever paid for with money; shop items (Config.json's ShopConfig) are bought with coins.
using System;
using System.Collections.Generic;
using VelviNia.Foundation;

public class InAppPurchaseManagerBase
{
}

public class InAppPurchaseManager : InAppPurchaseManagerBase
{
    public class PersistableState
    {
        public bool IsPayingUser;
    }

    public InAppPurchaseManager(DialogViewProvider dialogViewProvider, FacebookClient facebookClient, CloudClient cloudClient, ConfigurationManager configurationManager) { }
}

public class ShopItem
{
    public string Type;
    public int CurrencyPrice;
    public List<ItemAmount> Rewards = new List<ItemAmount>();
}

[Synetro.ConfigProvider("ShopConfig")]
public class ShopConfig
{
    public List<ShopItem> ShopItems = new List<ShopItem>();
}

public class ShopManagerInterface
{
}

public class ShopManager
{
    public static ShopManager Instance { get; private set; }

    public event Action<ShopItem> ShopItemBought;

    public static ShopManager CreateInstance(ShopManagerInterface shopInterface, InAppPurchaseManager inAppPurchaseManager)
    {
        return Instance = new ShopManager();
    }

    public ShopItem GetShopItem(string identifier)
    {
        // Find gives null when no ShopConfig item has that Type.
        return ConfigurationManager.Get<ShopConfig>().ShopItems.Find(i => i.Type == identifier);
    }

    /// Pays the item's price in coins and gives its rewards; false, changing nothing, when the coins fall short.
    public bool BuyWithCoins(ShopItem item)
    {
        // Example: with 100 coins and a price of 150, nothing changes and false comes back; with a
        // price of 60 the balance drops by 60, then each reward is added, the item's Type going
        // along as the third argument.
        if (InventoryManager.Instance.GetAmount("Coin") < item.CurrencyPrice) return false;
        InventoryManager.Instance.Add("Coin", -item.CurrencyPrice, item.Type);
        foreach (var reward in item.Rewards) InventoryManager.Instance.Add(reward.ItemId, reward.Amount, item.Type);
        if (ShopItemBought != null) ShopItemBought(item);
        return true;
    }
}

public class BuyShopItemView : UIView
{
    public enum Result { Success, Failed }

    public class ViewParameters
    {
        public ShopItem ShopItem;
        public bool IsTutorial;
        public bool AnimateRewards;
    }

    private ShopItem item;

    protected override void ViewLoad(object[] parameters)
    {
        item = ((ViewParameters)parameters[0]).ShopItem;
    }

    /// Coins that fall short would be bought with money, which is never paid here.
    private void BuyClicked(UIEvent e)
    {
        Close(ShopManager.Instance.BuyWithCoins(item) ? Result.Success : Result.Failed);
    }

    private void CloseClicked(UIEvent e)
    {
        Close(Result.Failed);
    }
}

public class SpecialOfferManagerProvider
{
    public SpecialOfferManagerProvider(AssetBundleManager assetBundleManager) { }
}

public class SpecialOffersManager : VelviNia.FeatureManager.Interfaces.IFeatureTypeHandler
{
    public SpecialOffersManager(SpecialOfferManagerProvider provider, InAppPurchaseManager inAppPurchaseManager, VelviNia.FeatureManager.FeatureManager featureManager, MapPopupManager mapPopupManager, UIViewManager uiViewManager, AssetBundleDownloader assetBundleDownloader) { }
}

public class PiggyBankProvider
{
    public PiggyBankProvider(Synetro.UserSettingsManager userSettingsManager, ConfigurationManager configurationManager, Synetro.InventoryManager inventoryManager, ShopManager shopManager, InAppPurchaseManager inAppPurchaseManager, UIViewManager uiViewManager, GameEventManager gameEventManager, BoosterManager boosterManager) { }
}

namespace VelviNia.PuzzleGame.PiggyBank
{
    public class PiggyBankManager
    {
        public PiggyBankManager(MainProgressionManager mainProgressionManager, PiggyBankProvider provider, UIViewManager uiViewManager, ShopManager shopManager, InAppPurchaseManager inAppPurchaseManager) { }
    }
}

namespace VelviNia.PuzzleGame.PiggyBank.Popups
{
    public class PiggyBankFreeOpenPopup : MapPopupManager.IMapPopup
    {
        public PiggyBankFreeOpenPopup(PiggyBankManager manager) { }

        public void TryShowPopup(int unlockedLevelIndex, MapPopupManager.PopupFlow popupFlow) { }
    }

    public class PiggyBankTutorialPopup : MapPopupManager.IMapPopup
    {
        public PiggyBankTutorialPopup(PiggyBankManager manager) { }

        public void TryShowPopup(int unlockedLevelIndex, MapPopupManager.PopupFlow popupFlow) { }
    }
}
