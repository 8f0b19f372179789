/*
 * Plays ninja movement, damage and attack sounds. Most clips share the inherited source, so each
 * replaces the last. Footsteps get a separate source, created on first use, so steps can sound
 * alongside other clips. Attack hits, attack misses and footsteps each play a random entry from
 * their lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class NinjaSoundController : SoundController
{
    [Header("Sounds")]
    // Ninja sounds
    public AudioClip slide;
    public AudioClip jump;
    public AudioClip die;
    public AudioClip getHit;

    [Header("Footstep Sounds")]
    // Footstep sounds
    [Range(0, 3)]
    public float footstepPitch = 1f;
    [Range(0, 1)]
    public float footstepVolume = 1f;
    public List<AudioClip> footsteps;
    AudioSource footstepSource;

    [Header("Attack Sounds")]
    // Attack sounds
    public List<AudioClip> attackHit;
    public List<AudioClip> attackMiss;

    public void PlaySlide()
    {
        if(!slide) { return; }
        audioSource.clip = slide;
        audioSource.Play();
    }

    public void PlayJump()
    {
        if(!jump)   { return; }
        audioSource.clip = jump;
        audioSource.Play();
    }

    public void PlayDie()
    {
        if(!die) { return; }
        audioSource.clip = die;
        audioSource.Play();
    }

    public void PlayAttackHit()
    {
        if(attackHit.Count > 0)
        {
            // Random.Range with ints excludes the max, so every list entry can be picked; an empty
            // list plays nothing.
            int getSound = Random.Range(0, attackHit.Count);
            AudioClip clip = attackHit[getSound];
            audioSource.clip = clip;
            audioSource.Play();
        }
    }

    /// <summary>
    /// Draws a random clip from the attackMiss list.
    /// </summary>
    public void PlayAttack()
    {
        if (attackMiss.Count > 0)
        {
            int getSound = Random.Range(0, attackMiss.Count);
            AudioClip clip = attackMiss[getSound];
            audioSource.clip = clip;
            audioSource.Play();
        }
    }

    public void PlayFootstep()
    {
        // Created lazily, so the footstep source exists whether or not Start has run.
        if (!footstepSource)
        {
            footstepSource = this.gameObject.AddComponent<AudioSource>();
            footstepSource.loop = false;
            footstepSource.playOnAwake = false;

            footstepSource.pitch = footstepPitch;
            footstepSource.volume = footstepVolume;
        }

        if(footsteps.Count > 0)
        {
            int getSound = Random.Range(0, footsteps.Count);
            AudioClip clip = footsteps[getSound];
            footstepSource.clip = clip;
            footstepSource.Play();
        }
    }

    public void PlayGetHit()
    {
        if (!getHit) { return; }
        audioSource.clip = getHit;
        audioSource.Play();
    }
}
