using System;
using System.Collections;

public class TournamentSelectView : UIView
{
}

public class TournamentTutorialView : UIView
{
}

public class TournamentEndedView : UIView
{
}

public class TournamentViewButtons : UIView
{
}

public class TournamentInfoView : UIView
{
    public IEnumerator AnimateAvatar(int prizeTier)
    {
        throw new NotImplementedException();
    }
}

public class TournamentLeaderboardView : UIView
{
    public UILabel Title;

    public IEnumerator AnimateFocusOfPlayer(float duration)
    {
        throw new NotImplementedException();
    }
}
