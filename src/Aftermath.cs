using System;
using System.Collections;
using Fibers;

/// <summary>
/// The end of a level, when the remaining moves turn into bonus points.
/// </summary>
public static class Aftermath
{
    public const int PointsPerMoveLeft = 20;
    private const float MoveDuration = 0.3f;
    /// <summary>
    /// A skipped aftermath runs four times as fast.
    /// </summary>
    private const float SkippedTimeScale = 0.25f;

    private static bool skipped;

    public static event Action<float> OnAftermathSkipped;
    public static event Action OnAftermathEnded;

    public static bool IsResolving { get; private set; }

    /// <summary>
    /// Turns the moves left into points one by one; once skipped, FastForwardView shows until the end.
    /// </summary>
    public static IEnumerator Run(GameLogic game)
    {
        UIViewManager.UIViewState fastForward = null;
        IsResolving = true;
        skipped = false;
        yield return new Fiber.OnExit(() =>
        {
            IsResolving = false;
            if (fastForward != null) fastForward.View.Close();
            if (OnAftermathEnded != null) OnAftermathEnded();
        });
        while (game.Session.MovesLeft > 0)
        {
            if (skipped && fastForward == null)
            {
                fastForward = UIViewManager.Instance.ShowView<FastForwardView>(game);
                if (OnAftermathSkipped != null) OnAftermathSkipped(SkippedTimeScale);
            }
            game.Session.UseMove();
            game.Session.AddPoints(PointsPerMoveLeft);
            yield return FiberHelper.Wait(skipped ? MoveDuration * SkippedTimeScale : MoveDuration);
        }
    }

    public static void Skip()
    {
        if (IsResolving) skipped = true;
    }
}
