/*
 * Plays the pickup clip and reports its length in seconds, returning 0 when no clip is set, so a
 * caller can time a wait to it.
 */
using UnityEngine;

public class PickupSoundController : SoundController
{
    public AudioClip pickup;

    public void PlayPickup()
    {
        {
            if (!pickup) { return; }
            audioSource.clip = pickup;
            audioSource.Play();
        }
    }

    public float PickupSoundLength()
    {
        if (!pickup) { return 0f; }
        return pickup.length;
    }
}
