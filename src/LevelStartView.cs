using System.Collections.Generic;

/// <summary>
/// Before a level: Play starts it with the pre-game boosters selected, the close button leaves it
/// unplayed.
/// </summary>
public class LevelStartView : UIView
{
    public class Input
    {
        public LevelProxy levelToPlay;
    }

    private readonly List<LevelFlowBase.SelectedBooster> selectedBoosters = new List<LevelFlowBase.SelectedBooster>();

    private void PlayClicked(UIEvent e)
    {
        Close(new LevelFlowBase.LevelStartResult { wantToPlay = true, selectedBoosters = selectedBoosters });
    }

    private void CloseClicked(UIEvent e)
    {
        Close(new LevelFlowBase.LevelStartResult());
    }

    private void ExtraMovesClicked(UIEvent e)
    {
        Select(BoosterManager.ExtraMovesBooster);
    }

    private void SquareRemoverClicked(UIEvent e)
    {
        Select(BoosterManager.SquareRemoverBooster);
    }

    private void ColorBombClicked(UIEvent e)
    {
        Select(BoosterManager.ColorBombBooster);
    }

    /// <summary>
    /// A booster the player has is selected once.
    /// </summary>
    private void Select(InventoryItem boosterId)
    {
        if (InventoryManager.Instance.GetAmount(boosterId) > 0 && !selectedBoosters.Exists(b => b.BoosterId == boosterId))
        {
            selectedBoosters.Add(new LevelFlowBase.SelectedBooster { BoosterId = boosterId });
        }
    }
}
