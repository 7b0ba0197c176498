using Fibers;
using UnityEngine;

/// <summary>
/// The result of a completed session: its stars fly in.
/// </summary>
public class LevelCompletedView : UIView
{
    [SerializeField] private AnimatingStars animatingStars;

    private readonly Fiber starsFiber = new Fiber();
    private int stars;

    /// <summary>
    /// The parameter is the completed LevelSession.
    /// </summary>
    protected override void ViewLoad(object[] parameters)
    {
        var session = (LevelSession)parameters[0];
        stars = session.Level.GetStars(session.Points);
        animatingStars.Initialize();
    }

    protected override void ViewDidAppear()
    {
        starsFiber.Start(animatingStars.AnimateStars(stars));
    }

    private void ContinueClicked(UIEvent e)
    {
        Close(0);
    }
}
