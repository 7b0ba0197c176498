// Stand-in for the maker's audio module. Sounds are blank placeholders and play silently; setting the music prints its name.
using System;
using UnityEngine;

public class SoundDefinition : UnityEngine.Object
{
    public enum PitchMode { Tonal, Random }

    public static PitchMode Mode { get; set; }

    public AudioClip Clip;
    public float Volume = 1;

    public void Play() { }

    public void ResetSequential() { }
}

[Serializable]
public class SoundReference
{
    public SoundDefinition sound;

    public SoundDefinition Sound { get { return sound; } }

    public void Play() { sound.Play(); }
}

public class AudioManager
{
    public static AudioManager Instance { get; private set; }

    public static AudioManager CreateInstance() { return Instance = new AudioManager(); }

    public void SetMusic(SoundDefinition music, bool loop = true) { Debug.Log("[music] " + music.name); }

    public void PauseMusic(bool pause) { }
}
