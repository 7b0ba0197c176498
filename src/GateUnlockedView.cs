/// <summary>
/// Tells the player that the gate is open and the level past it unlocked.
/// </summary>
public class GateUnlockedView : UIView
{
    private void ContinueClicked(UIEvent e)
    {
        Close(0);
    }
}
