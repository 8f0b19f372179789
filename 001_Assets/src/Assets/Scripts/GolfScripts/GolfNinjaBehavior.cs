/*
 * Drives the golf ninja's animations, club model and aim rotation. Start waits frame by frame for
 * an Animator under ninjaModel. Update then reads golfController.state every frame and, during the
 * back swing, holds the "Put" or "Swing" clip at normalized time swingWeight, or plays a waggle
 * while the weight is small. SetSwingWeight moves that time, SwingClub switches to the
 * follow-through so Update stops holding the clip, and ResetSwing returns to the back swing.
 * LateUpdate copies this object's position and rotation onto ninjaModel, so rotating parent also
 * turns the model.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NGCore.Data;
/// <summary>
/// Handles animations and rotations of the ninja on the golf course.
/// </summary>
public class GolfNinjaBehavior : MonoBehaviour
{
    public GameObject currentClubModel { get; private set; }

    /// <summary>
    /// Update only holds a clip at a set time in BACK_SWING; FOLLOWTHOURGH, set by SwingClub, lets
    /// the follow-through play freely until ResetSwing.
    /// </summary>
    enum SwingState { BACK_SWING, FOLLOWTHOURGH }

    // Animation State
    private SwingState swingState;
    private Animator animController;
    //the parent object to rotaste the ninja
    public GameObject parent;
    public float topOfSwingPerc = .5f;
    public float swingStartPerc = .1f;
    //how fast to rotate the player on the aiming screen
    public float rotationSpeed = 90;
    /// <summary>
    /// Normalized time into the swing or put clip, from SetSwingWeight; zeroed by ResetSwing.
    /// </summary>
    float swingWeight = 0;
    float rotAmount;

    public GolfController golfController;
    /// <summary>
    /// Stops PlayWaggle from restarting the crossfade every frame; cleared when the swing clip
    /// takes over or on reset.
    /// </summary>
    bool bWaggling;
    Transform clubSocket;
    [SerializeField] private Transform ninjaModel;
    GamePlayer gamePlayer;

    System.Collections.IEnumerator Start()
    {
        gamePlayer = this.GetGamePlayer();
        // Retries once per frame until an Animator is found, so the code after this loop sees a
        // non-null animController.
        while(animController == null)
        {
            animController = ninjaModel.GetComponentInChildren<Animator>();
            yield return null;
        }

        swingState = SwingState.BACK_SWING;

        clubSocket = GeneralFunctions.SearchHierarchy(ninjaModel.transform, "ClubSocket");
    }

    public void SwapClubModel(GolfClub clubInfo)
    {
        // Searched again here rather than relying on Start's lookup, so a swap works even before
        // Start has run its search.
        clubSocket = GeneralFunctions.SearchHierarchy(ninjaModel.transform, "ClubSocket");
        if (currentClubModel)
        {
            Destroy(currentClubModel);
        }

        if (clubSocket)
        {
            // Lookup order is the item-specific prefab by ItemId, then the default for the club
            // type, then DefaultClub. Without a socket no new model is created, but the old one
            // has already been destroyed.
            GameObject newModel = Resources.Load<GameObject>("ClubModels/" + clubInfo.ItemId);
            if (!newModel)
            {
                switch(clubInfo.ClubType)
                {
                    case ClubType.Driver:
                        newModel = Resources.Load<GameObject>("ClubModels/DefaultDriver");
                        break;
                    case ClubType.Wood:
                        newModel = Resources.Load<GameObject>("ClubModels/DefaultWood");
                        break;
                    case ClubType.Iron:
                        newModel = Resources.Load<GameObject>("ClubModels/DefaultIron");
                        break;
                    case ClubType.NinjaIron:
                        newModel = Resources.Load<GameObject>("ClubModels/DefaultNinjaIron");
                        break;
                    case ClubType.Wedge:
                        newModel = Resources.Load<GameObject>("ClubModels/DefaultWedge");
                        break;
                    case ClubType.Putter:
                        newModel = Resources.Load<GameObject>("ClubModels/DefaultPutter");
                        break;
                }
                if (!newModel)
                {
                    newModel = Resources.Load<GameObject>("ClubModels/DefaultClub");
                }
            }
            // worldPositionStays false keeps the prefab's local offsets relative to the socket.
            currentClubModel = Instantiate(newModel, clubSocket, false);
        }
    }

    /// <summary>
    /// resets player to starting positions, at the end of the swing
    /// </summary>
    public void ResetSwing()
    {
        swingState = SwingState.BACK_SWING;
        swingWeight = 0;

        bWaggling = false;

        PlayWaggle();
    }
    public void PlayWaggle()
    {
        if (!bWaggling && animController != null)
        {
            animController.CrossFade("Waggle", .025f, -1, 0);
            bWaggling = true;
        }
    }

    // Following the ninja's position
    void LateUpdate()
    {
        if (gamePlayer.GameMode != NinjaGameMode.Golf) return;
        this.ninjaModel.transform.position = this.transform.position;
        this.ninjaModel.transform.rotation = this.transform.rotation;
    }

    private void Update()
    {
        switch (golfController.state)
        {
            case GolfController.GolfState.PREPPING_PUT:
                if(swingState == SwingState.BACK_SWING)
                    animController.Play("Put", 0, swingWeight);
                break;
            default:
                if (swingState == SwingState.BACK_SWING)
                {
                    // With the default percentages the weight is at least 0.1. Weight input 0
                    // gives 0.1, which waggles. Input 0.2 gives 0.1 + 0.4 * 0.2 = 0.18, which
                    // shows the swing clip at 18%.
                    if (swingWeight > .15)
                    {
                        animController.Play("Swing", 0, swingWeight);
                        bWaggling = false;
                    }
                    else
                    {
                        PlayWaggle();
                    }
                }
                break;
        }
    }


    /// <summary>
    /// Rotate the parent object the player is attached to based off speed of rotation
    /// </summary>
    public void RotateLeft(float speed)
    {
        // Turns by rotationSpeed * speed degrees per second, scaled by the frame time, with the
        // sign giving the direction.
        rotAmount -= rotationSpeed * speed * Time.deltaTime;
        Vector3 move = new Vector3();
        move.x = 0;
        move.y = rotationSpeed * speed;
        move.z = 0;
        parent.transform.Rotate(-move * Time.deltaTime);
        if (golfController.isTutorial)
        {
            golfController.tutorialController.RotateShot();
        }
    }

    /// <summary>
    /// Rotate the parent object the player is attached to based off speed of rotation
    /// </summary>
    public void RotateRight(float speed)
    {
        rotAmount += rotationSpeed * speed * Time.deltaTime;
        Vector3 move = new Vector3();
        move.x = 0;
        move.y = rotationSpeed * speed;
        move.z = 0;
        parent.transform.Rotate(move * Time.deltaTime);
        if (golfController.isTutorial)
        {
            golfController.tutorialController.RotateShot();
        }
    }

    public void RotateShot(float dif)
    {
        Vector3 rotation = parent.transform.eulerAngles;
        // Every 10 units of dif is one degree of yaw, so dif 30 turns the aim 3 degrees.
        rotation.y += dif / 10;
        parent.transform.eulerAngles = rotation;

        if (golfController.isTutorial)
        {
            golfController.tutorialController.RotateShot();
        }
    }

    /// <summary>
    /// Set the swing weight from the power of the shot.
    /// </summary>
    public void SetSwingWeight(float weight)
    {
        if (weight == 1)
        {
            // An exact full weight is jittered to between 0.9 and 1, so full-power swings do not
            // stop on the same frame.
            weight = Random.Range(.9f, 1);
        }
        // Maps 0–1 onto swingStartPerc–topOfSwingPerc. With the defaults, weight 0.5 gives 0.1 +
        // 0.4 * 0.5 = 0.3.
        swingWeight = (swingStartPerc + (topOfSwingPerc - swingStartPerc) * weight);
    }

    public void SwingClub()
    {
        if (golfController.state == GolfController.GolfState.PREPPING_PUT)
        {
            swingState = SwingState.FOLLOWTHOURGH;
            animController.CrossFade("PutFollowThrough", .025f, -1, 0.1f);
        }
        else
        {  
            swingState = SwingState.FOLLOWTHOURGH;
            animController.CrossFade("FollowThrough", 0.02f, -1, 0.1f); 
        }
        
    }
}
