/*
 * Shows an emote in a chat bubble for a set time, then despawns it. Setup sets the sprite and
 * whether the bubble belongs to the player. It waits the given seconds, fires the "TransOut"
 * animation, and waits another half second. It then hands the bubble and its player flag back to
 * the GolfChatController found at Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChatBubbleController : MonoBehaviour
{
    private GolfChatController golfChatController;

    public Image emote;

    private float chatTime;
    private bool isPlayer;
    void Start()
    {
        golfChatController = FindObjectOfType<GolfChatController>();
    }

    public void Setup(Sprite image, float time, bool isPlayer)
    {
        SetImage(image);
        SetPlayer(isPlayer);
        // Starts the chain that ends the bubble: after time seconds TransOut runs, and it
        // schedules Delete 0.5 seconds later.
        StartCoroutine(WaitThenFunc(time, TransOut));
    }

    private void SetImage(Sprite image)
    {
        emote.sprite = image;
    }

    private void SetPlayer(bool isPlayer) {
        this.isPlayer = isPlayer;
    }

    void TransOut() 
    {
        GetComponent<Animator>().SetTrigger("TransOut");
        StartCoroutine(WaitThenFunc(0.5f, Delete));
    }

    void Delete()
    {
        // Passes isPlayer back so the chat controller can tell which side the bubble came from.
        golfChatController.DespawnChat(gameObject, isPlayer);
    }
    
    private IEnumerator WaitThenFunc(float time, System.Action next)
    {
        yield return new WaitForSeconds(time);
        next();
    }
}
