using System;
using System.Collections;

/// <summary>
/// The board view of a level being played.
/// </summary>
public class GameView : UIView
{
    public class GameParameters
    {
        public LevelSession Session;
        public bool ShowLevelResult;
        public FlowHelper.PostLevelAction PostLevelAction;
        public Func<GameLogic, IEnumerator> OnGameViewUIReady;
        public bool DisableAftermath;
    }

    public event Action PlayEnded;

    public void Pause()
    {
        throw new NotImplementedException();
    }

    public void Resume()
    {
        throw new NotImplementedException();
    }

    public void RebuildLevel()
    {
        throw new NotImplementedException();
    }

    public void RestartLevel()
    {
        throw new NotImplementedException();
    }
}
