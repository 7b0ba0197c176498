// Stand-in for the maker's booster module base: which booster unlocks at which level, and the unlock popup.
using System;
using System.Collections;
using System.Collections.Generic;

public abstract class BoosterManagerBase<T> where T : BoosterManagerBase<T>, new()
{
    public static T Instance { get; private set; }

    public static T CreateInstance() { return Instance = new T(); }

    /// The booster whose metadata names this level index as its unlock level; index -1 unlocks none.
    protected BoosterMetaData GetBoosterUnlockingAt(int levelIndex)
    {
        return InventoryManager.Instance.GetAllMetaData<BoosterMetaData>().Find(b => b.UnlockLevelIndex == levelIndex);
    }

    /// The attention mark is a badge on the booster's button, blank art here.
    protected void MarkBoosterToGetAttention(InventoryItem boosterId, bool isUnlocked)
    {
    }
}

/// Shows the unlocked booster until its button is tapped, then reports it completed.
public class BoosterUnlockedView : UIView
{
    public class BoosterUnlockedViewParameters
    {
        public InventoryItem itemUnlocked;
        public List<ItemAmount> rewards;
        public Action Completed;
    }

    private BoosterUnlockedViewParameters parameters;

    protected override void ViewLoad(object[] parameters)
    {
        this.parameters = (BoosterUnlockedViewParameters)parameters[0];
    }

    private void ContinueClicked(UIEvent e)
    {
        Close(0);
        parameters.Completed();
    }
}
