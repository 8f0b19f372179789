/*
 * Starts menu ambiance on its own non-looping source as soon as Start runs. Screen transitions
 * play on the inherited source, and FadeOut fades the ambiance over the given number of seconds
 * using a coroutine.
 */
using UnityEngine;

public class MainMenuSoundController : SoundController
{
    public AudioClip ambianceMusic;
    AudioSource ambianceSource;
    public AudioClip screenTransition;

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
        ambianceSource = this.gameObject.AddComponent<AudioSource>();
        ambianceSource.loop = false;
        ambianceSource.playOnAwake = false;
        StartAmbianceMusic();
    }

    void StartAmbianceMusic()
    {
        ambianceSource.clip = ambianceMusic;
        ambianceSource.Play();
    }

    public void FadeOut(float duration)
    {
        // ambianceSource exists only after Start has run.
        StartCoroutine(AudioSourceExtensions.FadeOut(ambianceSource, duration));
    }

    public void PlayTransitionSound()
    {
        if(!screenTransition) { return; }
        audioSource.clip = screenTransition;
        audioSource.Play();
    }
}
