/*
 * Animates an Image's fillAmount over a given time: WipeOut drains it from full to empty and
 * WipeIn fills it from empty to full.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ImageWipe : MonoBehaviour {
    enum WipeDirection {
        In,
        Out
    }

    Image _image;

    void Awake() {
        _image = GetComponent<Image>();
    }

    public IEnumerator WipeIn(float wipeDuration) {
        yield return StartCoroutine(Wipe(wipeDuration, WipeDirection.In));
    }

    public IEnumerator WipeOut(float wipeDuration) {
        yield return StartCoroutine(Wipe(wipeDuration, WipeDirection.Out));
    }

    IEnumerator Wipe(float duration, WipeDirection direction) {
        var timeRemaining = duration;

        while (timeRemaining > 0) {
            // Fraction of time left. With a duration of 2 and 0.5 s left it is 0.25, giving a fill
            // of 0.25 for Out and 0.75 for In.
            var time = timeRemaining / duration;

            if (direction == WipeDirection.Out) {
                _image.fillAmount = time;
            } else {
                _image.fillAmount = 1 - time;
            }

            timeRemaining -= Time.deltaTime;

            yield return null;
        }


        // Snaps to the exact end value; a zero duration skips the loop and lands here at once.
        _image.fillAmount = direction == WipeDirection.Out ? 0 : 1;
    }
}
