/*
 * Awake stores the component in the static instance, and other scripts reach the sound methods
 * through it. Each Sound method passes its own clip field to audioSource.PlayOneShot. MuteSounds
 * and PlaySounds only switch that one source's mute flag.
 */
using UnityEngine;

/// <summary>
/// Plays each game sound once on one AudioSource; muting silences them all.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    public AudioSource audioSource;
    public AudioClip splash;
    public AudioClip halt;
    public AudioClip pop;
    public AudioClip gem;
    public AudioClip levelUp;
    public AudioClip gameOver;

    void Awake()
    {
        instance = this;
    }

    public void SoundSplash()
    {
        audioSource.PlayOneShot(splash);
    }

    public void SoundHalt()
    {
        audioSource.PlayOneShot(halt);
    }

    public void SoundPop()
    {
        audioSource.PlayOneShot(pop);
    }

    public void SoundGem()
    {
        audioSource.PlayOneShot(gem);
    }

    public void SoundLevelUp()
    {
        audioSource.PlayOneShot(levelUp);
    }

    public void SoundGameOver()
    {
        audioSource.PlayOneShot(gameOver);
    }

    public void MuteSounds()
    {
        audioSource.mute = true;
    }

    public void PlaySounds()
    {
        audioSource.mute = false;
    }
}
