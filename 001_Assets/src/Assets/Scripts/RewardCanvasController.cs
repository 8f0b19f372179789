using UnityEngine;

// The reward sequence's canvas: its four UI sequences, which GolfController.GameOver binds to the
// reward timeline's "UISequenceN Active" (the object) and "UISequenceN Anim" (its Animator) tracks
public class RewardCanvasController : MonoBehaviour
{
    public GameObject[] Sequences;
}
