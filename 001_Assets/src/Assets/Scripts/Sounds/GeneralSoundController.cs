/*
 * Plays a button tap on the inherited source, or nothing when no clip is assigned.
 */
using UnityEngine;

public class GeneralSoundController : SoundController
{
    public AudioClip buttonTap;
    public void PlayButtonTap()
    {
        if (!buttonTap) { return; }

        audioSource.clip = buttonTap;
        audioSource.Play();
    }
}
