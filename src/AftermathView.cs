/*
 * Plays a message sound, then shows one of two timed end-of-level animations and closes the view
 * when that animation's duration runs out. ViewLoad picks the bonus-time animation only when
 * aftermath is enabled in both the view parameters and the session and moves remain. Otherwise the
 * level-completed animation plays. Each play method sets duration to its own serialized length,
 * which Update counts down once per frame.
 */
using UnityEngine;

public class AftermathView : UIView
{
    [SerializeField]
    private Animation bonusTimeAnimation;
    [SerializeField]
    private Animation levelCompletedAnimation;

    [SerializeField]
    private float bonusDuration;
    [SerializeField]
    private float levelCompletedDuration;

    private GameView.GameParameters data;

    private float duration;
    private bool isClosed;

    private LevelSession Session { get { return data.Session; } }


    protected override void ViewLoad (object[] parameters)
    {
        data = parameters [0] as GameView.GameParameters;

        SingletonAsset<SoundDatabase>.Instance.AfterMathMessage.Play ();

        if (!data.DisableAftermath &&
            !Session.AftermathDisabled &&
            Session.MovesLeft > 0) {
            playBonusTime ();
        } else {
            playLevelCompleted ();
        }
    }

    private void playBonusTime ()
    {
        bonusTimeAnimation.gameObject.SetActive (true);
        duration = bonusDuration;
        bonusTimeAnimation.Play ();
    }

    private void playLevelCompleted ()
    {
        levelCompletedAnimation.gameObject.SetActive (true);
        duration = levelCompletedDuration;
        levelCompletedAnimation.Play ();
    }

    private void CloseClicked (UIEvent e)
    {
        Close (0);
    }

    void Update ()
    {
        if (isClosed)
            return;

        if (duration > 0f) {
            duration -= Time.deltaTime;
        } else {
            // Set before Close so later frames return early and this path calls Close only once.
            isClosed = true;
            Close (0);
        }
    }
}
