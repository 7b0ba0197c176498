/*
 * Manages boosters: which IDs count as pre-game or in-game, a purchase flow through the shop view,
 * and an unlock popup that the map popup manager queues when a level unlocks a booster. The
 * constructor registers the instance as a map popup, so TryShowPopup is called with the newly
 * unlocked level index. It adds ShowPopup to the popup flow, which grants the configured unlock
 * amount and waits for the view to finish. Because a coroutine cannot return a value, BuyBooster
 * reports its outcome by writing into the BuyBoosterParams object the caller passed in.
 */
using System.Collections.Generic;
using System.Collections;
using VelviNia.Foundation;
using ConfigSchema;
using Tactile;
using UnityEngine;


public class BoosterManager : BoosterManagerBase<BoosterManager>, MapPopupManager.IMapPopup
{
    public const string ClearHorizontalBooster = "BoosterClearHorizontal";
    public const string ClearVerticalBooster = "BoosterClearVertical";
    public const string ClearSingleBooster = "BoosterClearSingle";
    public const string ClearSameColorBooster = "BoosterClearColor";
    public const string SwapAnyBooster = "BoosterSwapAny";
    public const string ExtraMovesBooster = "BoosterExtraMoves";
    public const string SquareRemoverBooster = "BoosterSquareRemover";
    public const string ColorBombBooster = "BoosterColorBomb";
    public enum BuyBoosterResult
    {
        Success,
        Failed
    }
    /// <summary>
    /// A new array is built on every read, so a caller can change the result without affecting
    /// later reads.
    /// </summary>
    public static string[] PreGameBoosters
    {
        get
        {
            return new string[3]
            {
                ExtraMovesBooster,
                SquareRemoverBooster,
                ColorBombBooster
            };
        }
    }
    public static string[] InGameBoosters
    {
        get
        {
            return new string[5]
            {
                ClearHorizontalBooster,
                ClearVerticalBooster,
                ClearSingleBooster,
                ClearSameColorBooster,
                SwapAnyBooster
            };
        }
    }

    public BoosterManager()
    {
        MapPopupManager.Instance.RegisterPopupObject(this);
    }

    void MapPopupManager.IMapPopup.TryShowPopup(int unlockedLevelIndex, MapPopupManager.PopupFlow popupFlow)
    {
        BoosterMetaData unlockingAt = GetBoosterUnlockingAt(unlockedLevelIndex);
        // If GetBoosterUnlockingAt yields nothing for this level, no popup is queued.
        if (!unlockingAt)
            return;
        popupFlow.AddPopup(ShowPopup(unlockingAt.Id));
    }

    private IEnumerator ShowPopup(InventoryItem boosterId)
    {
       GFTBoosterMetaData boosterMetaData = InventoryManager.Instance.GetMetaData<GFTBoosterMetaData>(boosterId);
        int unlockAmount = ManagerRepository.Get<ConfigurationManager>().GetConfig<BoosterConfig>().GetUnlockAmount((string) boosterMetaData.Id);
        // A booster with a zero or negative configured unlock amount gets no popup, no attention
        // mark and no items.
        if (unlockAmount <= 0)
            yield break;
        MarkBoosterToGetAttention(boosterMetaData.Id, isUnlocked: true);
        bool isComplete = false;
        UIViewManager.Instance.ShowView<BoosterUnlockedView>(new BoosterUnlockedView.BoosterUnlockedViewParameters()
        {
            itemUnlocked = boosterMetaData.Id,
            rewards = new List<ItemAmount>()
            {
               new ItemAmount(){ItemId = (string) boosterMetaData.Id, Amount = unlockAmount}
            },
            Completed = (() => isComplete = true)
        });
        // The items are added right after the view is shown, without waiting for the player to
        // close it. The loop below then holds the popup flow until the view's Completed callback
        // fires.
        InventoryManager.Instance.Add(boosterMetaData.Id, unlockAmount, "booster unlocked");
        while (!isComplete)
            yield return null;
    }

    public IEnumerator BuyBooster(BuyBoosterParams buyBoosterParams)
    {
        BoosterMetaData boosterInfo = InventoryManager.Instance.GetMetaData<BoosterMetaData>(buyBoosterParams.BoosterId);
        ShopItem item = ShopManager.Instance.GetShopItem(boosterInfo.PreGameShopItemIdentifier);
        BuyShopItemView.ViewParameters viewParameters = new BuyShopItemView.ViewParameters()
        {
            ShopItem = item,
            IsTutorial = false,
            AnimateRewards = buyBoosterParams.AnimateRewards
        };
        UIViewManager.UIViewStateGeneric<BuyShopItemView> vs = UIViewManager.Instance.ShowView<BuyShopItemView>(viewParameters);
        yield return vs.WaitForClose();
        // Any closing result other than Success is reported as Failed.
        if ((BuyShopItemView.Result) vs.ClosingResult == BuyShopItemView.Result.Success)
            buyBoosterParams.BuyBoosterResult = BuyBoosterResult.Success;
        else
            buyBoosterParams.BuyBoosterResult = BuyBoosterResult.Failed;
    }

    /// <summary>
    /// This membership test mirrors the InGameBoosters list, so a new in-game booster has to be
    /// added to both.
    /// </summary>
    public bool IsIngameBooster(InventoryItem boosterId)
    {
        return boosterId == SwapAnyBooster
               || boosterId == ClearHorizontalBooster
               || boosterId == ClearVerticalBooster
               || boosterId == ClearSingleBooster
               || boosterId == ClearSameColorBooster;
    }

    public bool IsPreGameBooster(InventoryItem boosterId)
    {
        return boosterId == ExtraMovesBooster
               || boosterId == SquareRemoverBooster
               || boosterId == ColorBombBooster;
    }

    /// <summary>
    /// The caller reads BuyBoosterResult from this object after the BuyBooster coroutine finishes.
    /// AnimateRewards defaults to true.
    /// </summary>
    public class BuyBoosterParams
    {
        public InventoryItem BoosterId;
        public BuyBoosterResult BuyBoosterResult;
        public bool AnimateRewards = true;
    }
}
