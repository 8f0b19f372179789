using UnityEngine;

// A platform that slides back and forth along its direction; the ball, golfer and runner on it move with it
public class MovingTerrainController : MonoBehaviour
{
    public float speed = 10f;
    public Vector3 direction = Vector3.forward;
    public float travelDistance = 50f;

    public bool Forward { get; private set; } = true;
    private float travelled;

    void Update()
    {
        transform.position += speed * (Forward ? direction : direction * -1) * Time.deltaTime;
        travelled += speed * Time.deltaTime;

        if (travelled >= travelDistance)
        {
            travelled = travelDistance - travelled;   // the overshoot is made up on the way back
            Forward = !Forward;
        }
    }
}
