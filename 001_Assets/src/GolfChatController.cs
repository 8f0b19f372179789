/*
 * Handles emote chat: the local player picks an emote from an animated button panel, a chat bubble
 * prefab is spawned under the player's or the opponent's anchor, and in multiplayer the choice is
 * also sent through the local network player. Only one bubble per side may exist at a time; a flag
 * set on spawn blocks further emotes on that side until DespawnChat clears it. The golf controller
 * is told when the panel opens or closes, and is taken from the enter-game-mode event or, failing
 * that, found among the game players.
 */
using UnityEngine;

public class GolfChatController : MonoBehaviour
{
    /// <summary>
    /// Each value has a sprite and a Send method below; the enum value, not the sprite, is what
    /// goes to the network call.
    /// </summary>
    public enum Emotes
    {
        happy,
        angel,
        crying,
        smirk,
        sunglasses,
        money,
        omg,
        sleep,
        angry,
        mad,
    }
    private GolfController golfController;

    private Animator chatButtons;

    private Sprite happy;
    private Sprite angel;
    private Sprite cry;
    private Sprite smirk;
    private Sprite sunglasses;
    private Sprite money;
    private Sprite omg;
    private Sprite sleep;
    private Sprite angry;
    private Sprite mad;

    public GameObject playerChat;
    public GameObject opChat;

    private GameObject chatPrefab;

    /// <summary>
    /// Handed to every bubble through Setup along with the sprite and the side.
    /// </summary>
    public float chatTime;

    private bool isChatOpen = false;

    /// <summary>
    /// Set when a bubble spawns for that side and cleared in DespawnChat; while set, new emotes for
    /// that side are ignored, not queued.
    /// </summary>
    private bool playerEmote = false;
    private bool opEmote = false;

    void Start()
    {
        happy = Resources.Load<Sprite>("UI/ChatEmojis/Happy");
        angel = Resources.Load<Sprite>("UI/ChatEmojis/Angel");
        cry = Resources.Load<Sprite>("UI/ChatEmojis/Cry");
        smirk = Resources.Load<Sprite>("UI/ChatEmojis/Smirk");
        sunglasses = Resources.Load<Sprite>("UI/ChatEmojis/Sunglasses");
        money = Resources.Load<Sprite>("UI/ChatEmojis/Money");
        omg = Resources.Load<Sprite>("UI/ChatEmojis/OMG");
        sleep = Resources.Load<Sprite>("UI/ChatEmojis/Sleep");
        angry = Resources.Load<Sprite>("UI/ChatEmojis/Angry");
        mad = Resources.Load<Sprite>("UI/ChatEmojis/Mad");

        // Requires a ChatButtons child with an Animator somewhere under this object; OpenChat and
        // CloseChat drive its ShowChat bool.
        chatButtons = GeneralFunctions.SearchHierarchy(transform, "ChatButtons").GetComponent<Animator>();
        chatPrefab = Resources.Load<GameObject>("UI/Prefabs/ChatBubble");
    }

    void OnEnable()
    {
        // Subscribed in OnEnable and removed in OnDisable, so a disabled controller gets no
        // game-mode events.
        EventManager.OnEnterGameMode += OnEnterGameMode;
    }

    void OnDisable()
    {
        EventManager.OnEnterGameMode -= OnEnterGameMode;
    }

    void OnEnterGameMode(GamePlayer player)
    {
        if (player.IsLocalPlayer())
        {
            golfController = player.GolfController;
        }
    }

    public void PlayerTalk(Emotes emote)
    {
        if (playerEmote) {
            return;
        }

        Sprite emoteSprite = GetEmoteSprite(emote);

        SpawnChat(playerChat, emoteSprite, true);
        playerEmote = true;

        // Only the local player's emotes are sent; OpTalk shows an emote on the opponent side and
        // sends nothing.
        if (CommandLineArgs.IsMultiplayer) {

            if (NetworkPlayer.LocalNetworkPlayer != null)
            {
                NetworkPlayer.LocalNetworkPlayer.CallCmdSendChat(emote);
            }
        }
    }

    public void OpTalk(Emotes emote)
    {
        if (opEmote) {
            return;
        }
        Sprite emoteSprite = GetEmoteSprite(emote);
        SpawnChat(opChat, emoteSprite, false);
        opEmote = true;
    }

    void SpawnChat(GameObject location, Sprite emote, bool isPlayer)
    {
        GameObject currentChat;

        currentChat = Instantiate(chatPrefab, location.transform);

        currentChat.GetComponent<ChatBubbleController>().Setup(emote, chatTime, isPlayer);

        if (isPlayer)
        {
            // Picking an emote also folds the panel away, which tells the golf controller the chat
            // is closed.
            CloseChat();
        }
    }

    /// <summary>
    /// Destroys the given bubble and reopens its side for the next emote; isPlayer must match the
    /// side the bubble was spawned for, or the wrong flag is cleared.
    /// </summary>
    public void DespawnChat(GameObject chat, bool isPlayer)
    {
        Destroy(chat);
        if (isPlayer)
        {
            playerEmote = false;
        }
        else
        {
            opEmote = false;
        }
    }

    public void ChatButtonClick()
    {
        // Fallback when no enter-game-mode event has set the controller: scans all game players
        // for the local one, keeping the last match if several report local.
        if (!golfController)
        {
            foreach (GamePlayer player in FindObjectOfType<GamePlayerManager>().GamePlayers)
            {
                if (player.IsLocalPlayer())
                {
                    golfController = player.GolfController;
                }
            }
        }

        // Toggles: a closed panel opens and an open one closes.
        if (!isChatOpen)
        {
            OpenChat();
        }
        else
        {
            CloseChat();
        }
    }

    void OpenChat()
    {
        if (!golfController)
        {
            foreach (GamePlayer player in FindObjectOfType<GamePlayerManager>().GamePlayers)
            {
                if (player.IsLocalPlayer())
                {
                    golfController = player.GolfController;
                }
            }
        }
        chatButtons.SetBool("ShowChat", true);
        golfController.SetChatOpen();
        isChatOpen = true;
    }

    public void CloseChat()
    {
        if (!golfController)
        {
            foreach (GamePlayer player in FindObjectOfType<GamePlayerManager>().GamePlayers)
            {
                if (player.IsLocalPlayer())
                {
                    golfController = player.GolfController;
                }
            }
        }
        chatButtons.SetBool("ShowChat", false);
        golfController.SetChatClosed();
        isChatOpen = false;
    }

    public void SendEmoteHappy()
    {
        PlayerTalk(Emotes.happy);
    }

    public void SendEmoteAngel()
    {
        PlayerTalk(Emotes.angel);
    }

    public void SendEmoteCry()
    {
        PlayerTalk(Emotes.crying);
    }

    public void SendEmoteSmirk()
    {
        PlayerTalk(Emotes.smirk);
    }

    public void SendEmoteSunglasses()
    {
        PlayerTalk(Emotes.sunglasses);
    }

    public void SendEmoteMoney()
    {
        PlayerTalk(Emotes.money);
    }

    public void SendOMGEmote()
    {
        PlayerTalk(Emotes.omg);
    }

    public void SendEmoteSleep()
    {
        PlayerTalk(Emotes.sleep);
    }

    public void SendEmoteAngry()
    {
        PlayerTalk(Emotes.angry);
    }

    public void SendEmoteMad()
    {
        PlayerTalk(Emotes.mad);
    }

    Sprite GetEmoteSprite(Emotes emote)
    {
        // Stays null only for a value outside the declared emotes, such as a cast integer; the
        // bubble then gets a null sprite.
        Sprite chosenEmote = null;
        switch (emote)
        {
            case Emotes.angel:
                chosenEmote = angel;
                break;
            case Emotes.angry:
                chosenEmote = angry;
                break;
            case Emotes.crying:
                chosenEmote = cry;
                break;
            case Emotes.happy:
                chosenEmote = happy;
                break;
            case Emotes.mad:
                chosenEmote = mad;
                break;
            case Emotes.money:
                chosenEmote = money;
                break;
            case Emotes.omg:
                chosenEmote = omg;
                break;
            case Emotes.sleep:
                chosenEmote = sleep;
                break;
            case Emotes.smirk:
                chosenEmote = smirk;
                break;
            case Emotes.sunglasses:
                chosenEmote = sunglasses;
                break;
        }
        return chosenEmote;
    }

}
