/*
 * Static calls reach two AudioSources that Awake adds to the singleton's object: sfxSource plays
 * overlapping one-shots, and bgsSource plays one looping clip. Muting only sets a flag, and
 * nothing here unmutes.
 */
using UnityEngine;

/// <summary>
/// Two channels: one-shot sound effects and looping background music, each mutable.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
    private AudioSource sfxSource;
    private AudioSource bgsSource;

    public static void MuteSFX()
    {
        Singleton<AudioManager>.Instance.sfxSource.mute = true;
    }

    public static void MuteBGS()
    {
        Singleton<AudioManager>.Instance.bgsSource.mute = true;
    }

    public static void PlaySFX(AudioClip clip)
    {
        Singleton<AudioManager>.Instance.sfxSource.PlayOneShot(clip);
    }

    public static void PlayBGS(AudioClip clip)
    {
        AudioSource source = Singleton<AudioManager>.Instance.bgsSource;
        source.clip = clip;
        // Looping is set on every call, and Play starts the new clip from the beginning.
        source.loop = true;
        source.Play();
    }

    private void Awake()
    {
        sfxSource = gameObject.AddComponent<AudioSource>();
        bgsSource = gameObject.AddComponent<AudioSource>();
    }
}
