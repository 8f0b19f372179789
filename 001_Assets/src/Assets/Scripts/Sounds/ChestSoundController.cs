/*
 * Plays a thud or an open clip on the one inherited source, so either call replaces the clip in
 * progress. A missing clip logs an error instead.
 */
using UnityEngine;

public class ChestSoundController : SoundController
{
    public AudioClip thudSound;
    public AudioClip openSound;

    public void PlayThud()
    {
        if (!thudSound) { Debug.LogError("Thud sound is missing"); return; }

        audioSource.clip = thudSound;
        audioSource.Play();
    }

    public void PlayOpen()
    {
        if (!openSound) { Debug.LogError("Open sound is missing"); return; }

        audioSource.clip = openSound;
        audioSource.Play();
    }
}
