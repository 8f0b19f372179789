using UnityEngine;

// The reward sequence's canvas: its four UI sequences, which GolfController.GameOver binds to the
// reward timeline's "UISequenceN Active" (the object) and "UISequenceN Anim" (its Animator) tracks
public class RewardCanvasController : MonoBehaviour
{
    public GameObject[] Sequences;

    void Awake()
    {
        // A canvas without its sequences gets them, hidden until their track activates them
        if (Sequences == null || Sequences.Length < 4)
        {
            Sequences = new GameObject[4];
            for (int i = 0; i < Sequences.Length; i++)
            {
                Sequences[i] = new GameObject("UISequence" + (i + 1));
                Sequences[i].transform.SetParent(transform, false);
                Sequences[i].AddComponent<Animator>();
                Sequences[i].SetActive(false);
            }
        }
    }
}
