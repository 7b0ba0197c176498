/*
 * Holds JSON-serialized config for how many of each booster are granted when it unlocks, and looks
 * an amount up by booster ID with a linear scan.
 */
using ConfigSchema;
using System.Collections.Generic;
using Tactile;


[ConfigProvider("BoosterConfig")]
public class BoosterConfig
{
    [JsonSerializable("UnlockAmounts", typeof (BoosterConfig.UnlockAmount))]
    public List<BoosterConfig.UnlockAmount> UnlockAmounts { get; set; }

    public int GetUnlockAmount(string boosterId)
    {
        foreach (BoosterConfig.UnlockAmount unlockAmount in UnlockAmounts)
        {
            if (unlockAmount.BoosterId == boosterId)
                return unlockAmount.Amount;
        }
        // Returns 0 when no entry matches, and BoosterManager then skips the unlock popup
        // entirely.
        return 0;
    }

    public class UnlockAmount
    {
        [InventoryItems]
        [JsonSerializable("BoosterId")]
        public string BoosterId { get; set; }

        [JsonSerializable("Amount")]
        public int Amount { get; set; }
    }
}
