using UnityEngine;

public class ConnectionCheck : MonoBehaviour
{
    [SerializeField]
    private float connectionTimeoutSeconds = 5f;

    private float connectionLostTimer;
    private bool connectionFailureEventSent;

    /// <summary>
    /// The timer only accumulates while unreachable, and any reachable frame resets it. The event
    /// fires once, after more than connectionTimeoutSeconds of continuous loss; nothing shown
    /// clears the flag.
    /// </summary>
    private void Update()
    {
        // No need to poll if there is no connection
        if (connectionFailureEventSent)
        {
            connectionLostTimer = 0f;
            return;
        }

        // Check for connection timeout
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            connectionLostTimer += Time.deltaTime;
            if (connectionLostTimer > connectionTimeoutSeconds)
            {
                connectionFailureEventSent = true;
                EventManager.SendConnectionFailure();
            }
        }
        else
        {
            connectionLostTimer = 0f;
        }
    }
}
