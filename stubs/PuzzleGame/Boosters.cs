// Stand-in for the maker's booster module base: which booster unlocks at which level, and the unlock rewards.
using System;
using System.Collections;
using System.Collections.Generic;

public abstract class BoosterManagerBase<T> where T : BoosterManagerBase<T>, new()
{
    public static T Instance { get; private set; }

    public static T CreateInstance() { return Instance = new T(); }

    /// The booster that unlocks when the level is unlocked; index -1 unlocks none.
    protected BoosterMetaData GetBoosterUnlockingAt(int levelIndex)
    {
        return null;
    }

    protected void MarkBoosterToGetAttention(InventoryItem boosterId, bool isUnlocked)
    {
        throw new NotImplementedException();
    }
}

public class BoosterUnlockedView : UIView
{
    public class BoosterUnlockedViewParameters
    {
        public InventoryItem itemUnlocked;
        public List<ItemAmount> rewards;
        public Action Completed;
    }
}
