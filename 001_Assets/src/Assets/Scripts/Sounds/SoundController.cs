/*
 * Base for the sound components. Start adds a non-looping AudioSource that doesn't auto-play, and
 * subclasses play their clips through it.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    [HideInInspector]
    public AudioSource audioSource;

    public virtual void Start()
    {
        audioSource = this.gameObject.AddComponent<AudioSource>();
        audioSource.loop = false;
        audioSource.playOnAwake = false;
    }

    /// <summary>
    /// Same setup as Start, for callers that need a source before Start has run.
    /// </summary>
    public void AssignAudioSource()
    {
        audioSource = this.gameObject.AddComponent<AudioSource>();
        audioSource.loop = false;
        audioSource.playOnAwake = false;
    }
}
