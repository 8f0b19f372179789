/*
 * Plays throw and punch clips on the one inherited source. A missing clip logs an error and
 * returns, and a new clip cuts off the current one.
 */
using UnityEngine;

public class GopherSoundController : SoundController
{
    public AudioClip throwSound;
    public AudioClip punchSound;

    public void PlayThrow()
    {
        if(!throwSound) { Debug.LogError("Throw sound is missing"); return; }
        audioSource.clip = throwSound;
        audioSource.Play();
    }
    public void PlayPunch()
    {
        if (!punchSound) { Debug.LogError("Punch sound is missing"); return; }
        audioSource.clip = punchSound;
        audioSource.Play();
    }
}
