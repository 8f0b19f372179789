/*
 * Plays attack, death and aggro clips on one inherited source, so each new call cuts off the clip
 * before it. Unassigned clips are skipped without a log.
 */
using UnityEngine;

public class EnemySoundController : SoundController
{
    public AudioClip attack;
    public AudioClip die;
    public AudioClip aggro;

    public void PlayAttack()
    {
        if (!attack) {return;}

        audioSource.clip = attack;
        audioSource.Play();
    }

    public void PlayDie()
    {
        if (!die) { return; }

        audioSource.clip = die;
        audioSource.Play();
    }

    public void Footstep()
    {

    }

    public void PlayAggro()
    {
        if(aggro)
        {
            audioSource.clip = aggro;
            audioSource.Play();
        }
    }
}
