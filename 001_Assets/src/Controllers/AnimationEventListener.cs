/*
 * Relays a Footstep call on this object to the assigned RunningBehavior's Footstep.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class AnimationEventListener : MonoBehaviour {
    public RunningBehavior Runner;
    public void Footstep()
    {
        Runner.Footstep();
    }
}
