/*
 * Plain holders with no behaviour: the sound entries the game plays and the star timings and
 * curves of the level result screen, read by other code.
 */
using System;
using UnityEngine;

/// <summary>
/// The game's sounds.
/// </summary>
public class SoundDatabase
{
    public SoundDefinition LoadingViewMusic;
    public SoundDefinition MapMusic;
    public SoundDefinition GameplayMusic;
    public SoundDefinition MusicBeforeButton;
    public SoundDefinition MusicAfterButton;
    public SoundDefinition DrinkButtonClicked;
    public SoundDefinition ValvavanDrinks;
    public SoundDefinition firstComicStrip;
    public SoundDefinition AfterMathMessage;
    public SoundReference FastForwardFXShort;
    public SoundReference FastForwardFXLong;
}

/// <summary>
/// Timings and curves of the level result screen.
/// </summary>
public class LevelVisuals
{
    /// <summary>
    /// Serializable so Unity stores the nested timings and curves as part of LevelVisuals.
    /// </summary>
    [Serializable]
    public class LevelResultVisuals
    {
        public float starHitDelay;
        public float starAnimationDuration;
        public float starAnimationDuration2;
        public AnimationCurve starMoveCurve;
        public AnimationCurve starScaleCurve;
        public AnimationCurve starColorCurve;
        public AnimationCurve glowCurve;
    }

    public LevelResultVisuals levelResultVisuals;
}
