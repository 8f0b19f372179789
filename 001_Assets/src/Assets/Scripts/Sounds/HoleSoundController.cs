/*
 * Runs three audio channels on one object: the inherited one-shot source, a looping ambiance
 * source started in Start, and a looping runner-music source that PlayRunnerMusic starts and
 * StopRunnerMusic fades out over half a second.
 */
using UnityEngine;

public class HoleSoundController : SoundController
{
    public AudioClip holeAmbiance;
    AudioSource holeAmbianceSource;

    public AudioClip runnerMusic;
    AudioSource runnerMusicSource;

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
        PlayHoleAmbiance();
        runnerMusicSource = this.gameObject.AddComponent<AudioSource>();
        runnerMusicSource.loop = true;
        runnerMusicSource.playOnAwake = false;
    }

    public void PlayHoleAmbiance()
    {
        // Each call adds a new looping AudioSource to the object.
        holeAmbianceSource = this.gameObject.AddComponent<AudioSource>();
        holeAmbianceSource.loop = true;
        holeAmbianceSource.playOnAwake = false;

        holeAmbianceSource.clip = holeAmbiance;
        holeAmbianceSource.Play();
    }

    public void PlayRunnerMusic()
    {
        // runnerMusicSource is created in Start, so Start must run before this is called.
        runnerMusicSource.clip = runnerMusic;
        runnerMusicSource.Play();
    }

    public void StopRunnerMusic()
    {
        StartCoroutine(AudioSourceExtensions.FadeOut(runnerMusicSource, 0.5f));
    }
}
