/*
 * Holds an optional per-club swing clip; HasSound lets a caller check for it before picking
 * another sound.
 */
using UnityEngine;

public class ClubSoundController : SoundController
{
    public AudioClip swing;

    public bool HasSound()
    {
        if (swing)
        {
            return true;
        }

        return false;
    }
    public void PlaySwing()
    {
        if (!swing) { return; }
        audioSource.clip = swing;
        audioSource.Play();
    }
}
