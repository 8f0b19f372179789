/*
 * Drives an on-screen virtual joystick from mouse input. A press moves the stick graphic to the
 * press point and starts a 0.35 second countdown. Only once the countdown runs out is the stick
 * shown, and its touchpoint then follows the pointer, held inside the stick's radius. Releasing
 * hides the stick and resets the countdown.
 */
using UnityEngine;
using UnityEngine.UI;

public class VStickController : MonoBehaviour
{
    public GameObject wholeStick;
    public GameObject touchpoint;

    private Vector2 centerPoint;
    /// <summary>
    /// Seconds a press must be held before the stick appears; release sets it back to this same
    /// value.
    /// </summary>
    float timer = 0.35f;
    bool startTimer;

    // Start is called before the first frame update
    void Start()
    {
        if (!wholeStick)
        {
            wholeStick = GeneralFunctions.SearchHierarchy(transform, "WholeStick").gameObject;
        }

        if (!touchpoint)
        {
            touchpoint = GeneralFunctions.SearchHierarchy(transform, "TouchPoint").gameObject;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            startTimer = true;
            wholeStick.transform.position = Input.mousePosition;
            centerPoint = Input.mousePosition;
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (wholeStick)
            {
                wholeStick.SetActive(false);
                startTimer = false;
                timer = 0.35f;
            }
        }

        if (startTimer == true)
        {
            timer -= Time.deltaTime;
        }

        if (timer < 0)
        {        
            if (wholeStick)
            {
                wholeStick.SetActive(true);

                if (Input.GetMouseButton(0))
                {
                    // The radius is half the stick's RectTransform width; inside it the touchpoint
                    // sits right under the pointer.
                    if (Vector2.Distance(Input.mousePosition, centerPoint) <= wholeStick.GetComponent<RectTransform>().rect.width / 2)
                    {
                        touchpoint.transform.position = Input.mousePosition;
                    }
                    else
                    {
                        // Outside the radius the touchpoint is pinned to the rim in the same
                        // direction. For example, with width 200 and the pointer 150 px right of
                        // center, the touchpoint lands 100 px right.
                        touchpoint.transform.position = ((Vector2)Input.mousePosition - centerPoint).normalized * (wholeStick.GetComponent<RectTransform>().rect.width / 2) + centerPoint;
                    }
                }
            }
        }
    }
}
