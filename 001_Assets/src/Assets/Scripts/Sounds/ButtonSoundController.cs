/*
 * Plays the tap clip on the inherited source; does nothing when no clip is assigned.
 */
using UnityEngine;

public class ButtonSoundController : SoundController
{
    public AudioClip buttonTapped;

    public void PlayButtonTapped()
    {
        if (!buttonTapped) { return; }

        audioSource.clip = buttonTapped;
        audioSource.Play();
    }
}
