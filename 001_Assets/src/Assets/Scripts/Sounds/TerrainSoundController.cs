/*
 * Plays the ball-hit clip on the inherited source when one is assigned.
 */
using UnityEngine;

public class TerrainSoundController : SoundController
{
    public AudioClip ballHit;

    public void PlayBallHit()
    {
        if(!ballHit) { return; }
        audioSource.clip = ballHit;
        audioSource.Play();
    }
}
