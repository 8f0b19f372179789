/*
 * Turns a click on the chest into a request to open it and forwards chest events to the
 * ChestScreenController. These are cards, landing and opening sounds.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;

public class ChestController : MonoBehaviour
{
    private bool open = false;
    private ChestScreenController chestScreenController;

    void Start()
    {
        chestScreenController = FindObjectOfType(typeof(ChestScreenController)) as ChestScreenController;
    }

    void Update()
    {
    }

    public void OnMouseDown()
    {
        // The flag is set only when the screen accepts the request, so clicks made before the
        // rewards have loaded are ignored and can be tried again.
        if(!open && chestScreenController.OpenChest())
        {
            open = true;
        }
    }

    public void Opened()
    {
        // Starts card creation, where rewards are also applied to the local player data.
        chestScreenController.SetCards();
    }

    public void Landed()
    {
        chestScreenController.PlayThudSound();
    }

    public void Open()
    {
        chestScreenController.PlayOpenSound();
    }
}
