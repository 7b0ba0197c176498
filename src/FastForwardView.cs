/*
 * Plays a fast-forward sound on its own audio object while this view is shown, and destroys that
 * object when the view disappears. ViewLoad must store the GameLogic before playing, because the
 * clip choice reads its session's remaining moves.
 */
using UnityEngine;

public class FastForwardView : UIView
{
    [SerializeField]
    private SkeletonAnimation fastForwardLinesPortrait;

    [SerializeField]
    private SkeletonAnimation fastForwardLinesLandscape;

    private AudioSource fastForwardFX;

    private GameLogic gameLogic;

    protected override void ViewLoad (object[] parameters)
    {
        gameLogic = parameters [0] as GameLogic;
        PlayFastForwardSoundFX();
    }


    protected override void ViewDidDisappear ()
    {
        base.ViewDidDisappear ();
        Object.Destroy (fastForwardFX.gameObject);
    }

    public void PlayFastForwardSoundFX ()
    {
        var fastForwardGO = new GameObject ("[FastForwardChannel]");
        // Kept across scene loads, so the Destroy in ViewDidDisappear is what removes this
        // channel.
        Object.DontDestroyOnLoad (fastForwardGO);
        fastForwardFX = fastForwardGO.AddComponent<AudioSource> ();

        // Ten or fewer moves left picks the short clip: 10 moves gives short, 11 gives long.
        if (gameLogic.Session.MovesLeft <= 10) {
            fastForwardFX.clip = SingletonAsset<SoundDatabase>.Instance.FastForwardFXShort.sound.Clip;
            fastForwardFX.volume = SingletonAsset<SoundDatabase>.Instance.FastForwardFXShort.sound.Volume;
        } else {
            fastForwardFX.clip = SingletonAsset<SoundDatabase>.Instance.FastForwardFXLong.sound.Clip;
            fastForwardFX.volume = SingletonAsset<SoundDatabase>.Instance.FastForwardFXLong.sound.Volume;
        }

        fastForwardFX.Play ();

    }
}
