/*
 * Tints the arrow mesh by the local player's state. It uses Arrow_MAT while that player's
 * RunningBehavior has an aggroCount above zero, or when no local player was found, and
 * Arrow_Green_MAT otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArrowToBallController : MonoBehaviour
{
    RunningBehavior runningBehavior;
    MeshRenderer arrowMesh;
    void Start()
    {
        // The lookup runs once, at Start. If several players report as local, the last one in the
        // list wins.
        List<GamePlayer> gamePlayerList = GameObject.FindObjectOfType<GamePlayerManager>().GamePlayers;

        foreach (GamePlayer player in gamePlayerList)
        {
            if (player.IsLocalPlayer())
            {
                runningBehavior = player.RunningBehavior;
            }
        }
        arrowMesh = GetComponentInChildren<MeshRenderer>();
    }

    private void Update()
    {
        if (runningBehavior)
        {
            if (runningBehavior.aggroCount > 0)
            {
                // The material is reloaded from Resources on every frame.
                arrowMesh.material = Resources.Load<Material>("GolfGameObjects/Arrow_MAT");
            }
            else
            {
                arrowMesh.material = Resources.Load<Material>("GolfGameObjects/Arrow_Green_MAT");
            }
        }
        else
        {
            arrowMesh.material = Resources.Load<Material>("GolfGameObjects/Arrow_MAT");
        }

    }
}
