/*
 * Lets the player set ball spin by dragging a small ball up and down inside a larger one while the
 * popup is open. Start sizes the travel range. Update tracks the drag and turns the handle's
 * height into Spin, between -1 and 1. ConfirmSpin hands that value to the local player's
 * GolfController and closes the popup. Opening and closing drive the Animator's "Open" flag and
 * mirror the state in the GolfController's SpinControlOpen, and Update ignores input while the
 * popup is closed.
 */
using System.Collections.Generic;
using NGCore.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class SpinControlController : MonoBehaviour
{
    public float Spin { get; private set; }

    private bool isOpen;

    private Vector2 lastPosition;
    private Vector3 startPos;
    private Vector3 touchOrigin;

    private bool touchDown;

    private float maxSlide;

    public GameObject littleBall;
    public GameObject bigBall;

    private bool overUI;
    private bool shouldReset;

    // Use this for initialization
    void Start()
    {
        // Half the big ball's width minus the full small ball's width. With widths 200 and 40, the
        // handle can travel 60 units either side of centre.
        maxSlide = bigBall.GetComponent<RectTransform>().rect.width / 2 - littleBall.GetComponent<RectTransform>().rect.width;
        lastPosition = Vector2.zero;
        startPos = littleBall.transform.position;
        Debug.Log(startPos);
    }

    // Update is called once per frame
    void Update()
    {
        if (!isOpen)
            return;

        if (Input.GetMouseButtonDown(0))
        {
            touchOrigin = Input.mousePosition;
            touchDown = true;

            // The drag only counts if the press landed on some UI element. The raycast reports any
            // UI hit, not only a hit on the small ball.
            if (IsPointerOverUIObject())
            {
                overUI = true;                
            }
        }

        // Releasing ends the drag and clears overUI, so the next drag needs a fresh press on the
        // UI.
        if (Input.GetMouseButtonUp(0))
        {
            touchDown = false;
            // Saving the resting height lets the next drag continue from where this one stopped
            // instead of starting again from centre.
            lastPosition = littleBall.GetComponent<RectTransform>().anchoredPosition;
            overUI = false;
        }

        if (touchDown && overUI)
        {
            // Only the vertical part of the drag is used; the handle keeps its current anchored x.
            Vector3 handleLocation = Input.mousePosition - touchOrigin;
            Vector3 ballPosition = littleBall.GetComponent<RectTransform>().anchoredPosition;
            ballPosition.y = handleLocation.y + lastPosition.y;
            
            if (ballPosition.y >= maxSlide)
            {
                ballPosition.y = maxSlide;
            }
            else if (ballPosition.y <= -maxSlide)
            {
                ballPosition.y = -maxSlide;
            }
            // With maxSlide 60 and a drag of 30 up from rest, y is 30 and Spin is 0.5. Dragging 90
            // clamps y to 60, which gives Spin 1.
            Spin = ballPosition.y / maxSlide;
            littleBall.GetComponent<RectTransform>().anchoredPosition = ballPosition;
        }
    }

    private void HookupSpinController()
    {
        // Fills in either reference left empty in the inspector by searching this object's
        // hierarchy by name.
        if (!bigBall)
            bigBall = GeneralFunctions.SearchHierarchy(transform, "BigBall").gameObject;

        if (!littleBall)
            littleBall = GeneralFunctions.SearchHierarchy(transform, "LittleBall").gameObject;
    }

    public void ToggleSpinControlPopup()
    {
        if (isOpen)
            CloseSpinControlPopup();
        else
            OpenSpinControlPopup();
    }

    public void CloseSpinControlPopup()
    {
        GetComponent<Animator>().SetBool("Open", false);
        isOpen = false;
        GamePlayerManager.LocalPlayer.GolfController.SpinControlOpen = false;
    }

    private void OpenSpinControlPopup()
    {
        GetComponent<Animator>().SetBool("Open", true);
        isOpen = true;
        GamePlayerManager.LocalPlayer.GolfController.SpinControlOpen = true;
    }

    public void ConfirmSpin()
    {
        GamePlayerManager.LocalPlayer.GolfController.ballSpin = Spin;
        Debug.Log(Spin);
        CloseSpinControlPopup();        
    }

    public void ResetSpin()
    {
        // Also clears lastPosition, so the next drag starts from zero offset rather than the
        // previous resting height.
        littleBall.transform.localPosition = new Vector3(-214.45f, -214.45f, 0);
        Spin = 0; 
        lastPosition = Vector2.zero;
        GamePlayerManager.LocalPlayer.GolfController.ballSpin = Spin;        
        shouldReset = true;
    }

    private bool IsPointerOverUIObject()
    {
        PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
        pointerEventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> raycast = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointerEventData, raycast);
        return raycast.Count > 0;
    }
}
