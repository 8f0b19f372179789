/*
 * Adds a looping fuse channel beside the inherited one-shot audioSource, so the fuse can keep
 * sounding while the explosion plays on the base source.
 */
using UnityEngine;

public class BombSoundController : SoundController
{
    public AudioClip bombFuse;
    public AudioClip explode;

    AudioSource fuseSource;
    public override void Start()
    {
        base.Start();
        // The fuse source is created only when a fuse clip is assigned, which is why PlayFuse and
        // StopFuse check bombFuse first.
        if (bombFuse)
        {
            fuseSource = this.gameObject.AddComponent<AudioSource>();
            fuseSource.loop = true;
            fuseSource.playOnAwake = false;

            fuseSource.clip = bombFuse;
        }
    }
        
    public void PlayFuse()
    {
        if (!bombFuse) { Debug.LogError("BombFuse sound is missing"); return; }

        fuseSource.Play();
    }

    public void StopFuse()
    {
        if(bombFuse)
        {
            fuseSource.Stop();
        }
    }

    public void PlayExplode()
    {
        if (!explode) { Debug.LogError("Explode sound is missing"); return; }

        audioSource.clip = explode;
        audioSource.Play();
    }
}
