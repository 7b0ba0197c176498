/// <summary>
/// Before a level: Play starts it, the close button leaves it unplayed.
/// </summary>
public class LevelStartView : UIView
{
    public class Input
    {
        public LevelProxy levelToPlay;
    }

    private void PlayClicked(UIEvent e)
    {
        Close(new LevelFlowBase.LevelStartResult { wantToPlay = true });
    }

    private void CloseClicked(UIEvent e)
    {
        Close(new LevelFlowBase.LevelStartResult());
    }
}
