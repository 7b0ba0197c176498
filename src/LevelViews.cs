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
