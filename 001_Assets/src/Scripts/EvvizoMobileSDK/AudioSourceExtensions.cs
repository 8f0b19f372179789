/*
 * Fades an AudioSource out linearly over duration seconds, then stops it and restores its starting
 * volume.
 */
using System.Collections;
using UnityEngine;

public static class AudioSourceExtensions
{
    public static IEnumerator FadeOut(this AudioSource source, float duration)
    {
        float startVolume = source.volume;
        float fadeAmount = 0.0f;

        while (source.volume > 0.0f)
        {
            fadeAmount += Time.deltaTime;
            // With start volume 0.8 and duration 2, after one second t is 0.5 and the volume is
            // 0.4.
            var t = fadeAmount / duration;
            source.volume = startVolume * (1 - t);
            yield return null;
        }

        source.Stop();
        source.volume = startVolume;
    }
}
