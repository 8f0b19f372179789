/*
 * Moves an aerial camera rig for the local player. Start finds a local player's golf controller
 * and sets the largest zoom distance. Each Update first continues any glide that ResetToTarget
 * started, then clamps the rig's pitch and slides the child camera along its line to the rig until
 * it sits at the distance the zoom slider asks for. ResetToTarget only records a goal and raises
 * the reset flag. ResetPosition then moves the rig a little each frame until it is within 5 units
 * of that goal.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class AerialCameraPositionController : MonoBehaviour
{
    public GameObject target;
    public Slider zoomControl;

    public float defaultDistance = 750.0f;
    public float minZoomDistance;
    public float CurrentPercent { get; private set; }
    private float maxDistance;

    private float resetSpeed = 2000.0f;

    private GolfController golfController;

    public GameObject aerialViewHUD;

    private void Start()
    {
        foreach (var gp in FindObjectOfType<GamePlayerManager>().GamePlayers)
        {
            if (gp.IsLocalPlayer())
            {
                golfController = gp.GolfController;
                break;
            }
        }
        // The slider value is a fraction of twice the default distance, so with 750 a slider value
        // of 0.5 puts the camera 750 units from the rig.
        maxDistance = defaultDistance * 2;
    }

    private void Update()
    {
        if (reset)
        {
            ResetPosition();
        }
        CheckBounds();
        CheckZoom();
    }

    public void CheckBounds()
    {
        Vector3 angles = transform.eulerAngles;
        // eulerAngles reports 0 to 360, so this keeps pitch between -20 (stored as 340) and 50
        // degrees; for example 300 becomes 340 and 90 becomes 50.
        if (angles.x < 340 && angles.x > 180)
        {
            angles.x = 340;
        }
        else if (angles.x > 50 && angles.x < 180)
        {
            angles.x = 50;
        }
        transform.eulerAngles = angles;
    }

    public void CheckZoom()
    {
        float percent = zoomControl.value;
        CurrentPercent = percent;
        // cam = aerial cam
        Transform cam = transform.GetChild(0);

        float distCamToPos = Vector3.Distance(cam.position, transform.position);
        float targetDist = maxDistance * percent;

        // A signed delta lets one MoveTowards call land on the target distance: a camera 900 away
        // with a target of 750 moves 150 toward the rig, and a negative delta moves it away.
        float deltaDist = distCamToPos - targetDist;
        cam.position = Vector3.MoveTowards(cam.position, transform.position, deltaDist);
    }

    public void SetStartPosition(Vector3 startPos)
    {
        transform.position = startPos;
    }

    public void ResetToTarget()
    {
        Vector3 pos = target.transform.position;
        Vector3 dir = Camera.main.transform.forward;
        float y = transform.position.y;

        float increment = 0.5f;
        // Walks from the target along the main camera's view in 0.5-unit steps until it is at or
        // below the rig's height; if the view does not point down, the walk is skipped and the
        // target position is used.
        while (pos.y > y && dir.y < 0)
        {
            pos += increment * dir;
        }

        resetPosition = pos;
        resetDistance = Vector3.Distance(transform.position, resetPosition);
        reset = true;
    }

    private bool reset;
    private float resetDistance;
    private Vector3 resetPosition;
    public void ResetPosition()
    {
        Vector3 pos = transform.position;
        // Speed scales with the fraction of the trip still left: 4000 units per second at the
        // start and 2000 halfway, so the glide slows as it arrives.
        var percent = Vector3.Distance(transform.position, resetPosition) / resetDistance;
        float speed = resetSpeed * percent * 2.0f;

        pos = Vector3.MoveTowards(pos, resetPosition, speed * Time.deltaTime);
        if (Vector3.Distance(pos, resetPosition) < 5.0f)
        {
            reset = false;
        }
        transform.position = pos;
    }
}
