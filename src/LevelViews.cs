using System;

public class LevelStartView : UIView
{
    public class Input
    {
        public LevelProxy levelToPlay;
    }
}

public class LevelCompletedView : UIView
{
}

public class LevelFailedView : UIView
{
}

public class NoMoreLivesView : UIView
{
}

public class LoadingScreenView : UIView
{
    public int GetDisplaySecondsForLevelProgress(int levelHumanNumber)
    {
        throw new NotImplementedException();
    }
}

public class GateView : UIView
{
    public enum PopupButtons
    {
        Continue,
        Close
    }
}

public class GateUnlockedView : UIView
{
}

public class OneLifeChallengeMapView : UIView
{
}
