/// <summary>
/// A failed session: replay the level or leave it.
/// </summary>
public class LevelFailedView : UIView
{
    private void ReplayClicked(UIEvent e)
    {
        Close(FlowHelper.PostLevelAction.ReplayLevel);
    }

    private void ExitClicked(UIEvent e)
    {
        Close(FlowHelper.PostLevelAction.Exit);
    }
}
