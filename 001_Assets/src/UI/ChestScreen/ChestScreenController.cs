/*
 * Runs the chest-opening screen. Start reads which chest to open from MainController, removes it
 * from the local inventory and asks PlayFabManager to open it. The SetupRewards callback turns the
 * returned items into ChestRewards and allows the chest to open. A click on the chest plays the
 * "Open" animation. ChestController.Opened then calls SetCards, which spawns a card per reward and
 * adds the rewards to DataStore. When a card's animation ends, the collect button appears.
 * Collecting reloads the user's read-only data before returning to the main menu. With no
 * MainController in the scene, the chest opens at once and shows four debug cards.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using NGCore.Data;
using PlayFab;
using PlayFab.ClientModels;

public class ChestScreenController : MonoBehaviour
{
    private MainController mainController;
    private PlayFabManager playFabManager;

    [SerializeField]
    private ChestSoundController chestSoundController;

    [Header("Prefabs")]
    public GameObject cardPrefab;

    [Header("References")]
    public Animator chest;
    public Transform worldSpaceCanvas;
    public GameObject collectButton;

    /// <summary>
    /// Filled by SetupRewards and read by SetCards in the same order.
    /// </summary>
    private List<ChestReward> rewards = new List<ChestReward>();
    /// <summary>
    /// Its count picks the next "SpawnN" trigger, so cards are spawned in order.
    /// </summary>
    private List<ChestCardController> cards = new List<ChestCardController>();
    /// <summary>
    /// Index into the local chest list, copied from MainController for the default chest type.
    /// </summary>
    private int currCard;
    private int chestToOpen;
    /// <summary>
    /// Stays false until the rewards arrive, so the chest can't open with nothing to show.
    /// </summary>
    private bool canOpen = false;

    void Start()
    {
        mainController = FindObjectOfType<MainController>();
        playFabManager = FindObjectOfType<PlayFabManager>();
        // Each chest type except the default one opens the first chest in the inventory with a
        // matching ItemId. The default case opens the chest at the index MainController chose.
        if (mainController)
        {
            if (mainController.Chest == MainController.ChestType.STAR)
            {
                GetStarRewards();
            }
            else if (mainController.Chest == MainController.ChestType.ENEMY)
            {
                GetEnemyRewards();
            } 
            else if (mainController.Chest == MainController.ChestType.DAILY_CHALLENGE)
            {
                GetDailyChallengeRewards();
            } 
            else 
            {
                chestToOpen = mainController.chestToOpen;
                GetRewards();
            }
        }
        else
        {
            canOpen = true;
            // With no MainController there is no PlayFab request, so rewards stays empty and
            // SetCards shows only debug cards.
            OpenChest();
        }
    }

    public bool OpenChest()
    {
        if (canOpen)
        {
            chest.SetTrigger("Open");
            return true;
        }
        return false;
    }

    private void GetRewards()
    {
        PlayFabManager.OpenChest(DataStore.LocalPlayerData.Inventory.Chests[chestToOpen].InstanceData, SetupRewards);
        // The chest leaves the local list right away rather than in the callback. chestToOpen must
        // be a valid index at this point.
        DataStore.LocalPlayerData.Inventory.Chests.Remove(DataStore.LocalPlayerData.Inventory.Chests[chestToOpen]);
    }

    private void GetStarRewards()
    {
        // Only the first matching chest is opened. The break right after Remove also stops the
        // foreach before it moves on over a list that has just changed, which would throw. If no
        // chest matches, no request is made and canOpen stays false.
        foreach(var chest in DataStore.LocalPlayerData.Inventory.Chests)
        {
            if (chest.InstanceData.ItemId == "StarChest")
            {
                PlayFabManager.OpenChest(chest.InstanceData, SetupRewards);
                DataStore.LocalPlayerData.Inventory.Chests.Remove(chest);
                break;
            }
        }
    }

    private void GetEnemyRewards()
    {
        foreach (var chest in DataStore.LocalPlayerData.Inventory.Chests)
        {
            if (chest.InstanceData.ItemId == "EnemyChest")
            {
                PlayFabManager.OpenChest(chest.InstanceData, SetupRewards);
                DataStore.LocalPlayerData.Inventory.Chests.Remove(chest);
                break;
            }
        }
    }

    private void GetDailyChallengeRewards()
    {
        foreach (var chest in DataStore.LocalPlayerData.Inventory.Chests)
        {
            if (chest.InstanceData.ItemId == "DailyChallengeChest")
            {
                PlayFabManager.OpenChest(chest.InstanceData, SetupRewards);
                DataStore.LocalPlayerData.Inventory.Chests.Remove(chest);
                break;
            }
        }
    }

    /// <summary>
    /// Reads exactly the first four items, so the list must hold at least four. A CurrencyBundle
    /// becomes a reward from its ItemId. Any other item becomes a reward from its first bundle
    /// entry, with the number of bundle entries as the amount; three entries give an amount of 3.
    /// </summary>
    public void SetupRewards(List<ItemInstance> items)
    {
        for(int i = 0; i < 4; i++)
        {
            if (items[i].ItemClass == "CurrencyBundle")
            {
                ChestReward cr = new ChestReward(items[i].ItemId);
                rewards.Add(cr);
            }
            else
            {
                ChestReward cr = new ChestReward(items[i].BundleContents[0], items[i].BundleContents.Count);
                rewards.Add(cr);
            }
        }
        canOpen = true;
        // The rewards are ready, so this plays the chest's opening animation at once.
        OpenChest();
    }

    public void SetCards()
    {
        ChestCardController card;

        // The debug cards take Spawn1 to Spawn4. Their Add calls raise cards.Count, so any real
        // cards would start at Spawn5.
        if (!mainController)
        {
            card = Instantiate(cardPrefab, worldSpaceCanvas).GetComponent<ChestCardController>();
            card.SetRewardDebug();
            card.GetComponent<Animator>().SetTrigger("Spawn1");
            cards.Add(card);
            card = Instantiate(cardPrefab, worldSpaceCanvas).GetComponent<ChestCardController>();
            card.SetRewardDebug();
            card.GetComponent<Animator>().SetTrigger("Spawn2");
            cards.Add(card);
            card = Instantiate(cardPrefab, worldSpaceCanvas).GetComponent<ChestCardController>();
            card.SetRewardDebug();
            card.GetComponent<Animator>().SetTrigger("Spawn3");
            cards.Add(card);
            card = Instantiate(cardPrefab, worldSpaceCanvas).GetComponent<ChestCardController>();
            card.SetRewardDebug();
            card.GetComponent<Animator>().SetTrigger("Spawn4");
            cards.Add(card);
        }

        for (int i = 0; i < rewards.Count; i++)
        {
            card = Instantiate(cardPrefab, worldSpaceCanvas).GetComponent<ChestCardController>();

            ChestReward reward = rewards[i];
            if (reward.Type == ChestReward.RewardType.GOLD)
            {
                card.SetReward("Gold", "GOLD", reward.Amount, reward.Type);
                // Gold and gems are added to the local DataStore here, when the card is shown, not
                // when the PlayFab call returns.
                DataStore.LocalPlayerData.Gold += reward.Amount;
            }
            else if (reward.Type == ChestReward.RewardType.GEM)
            {
                card.SetReward("Gems", "GEM", reward.Amount, reward.Type);
                DataStore.LocalPlayerData.Gems += reward.Amount;
            }
            else if (reward.Type == ChestReward.RewardType.SHARD)
            {
                // The catalog is searched by ShardItemID to name and picture the card. The
                // inventory entry is matched on the shard's own ItemId. A club shard is shown with
                // the CLUB type so its icon loads from ClubIcons.
                Shard s = reward.Shard;
                if (s.ShardType == ShardTypes.GolfClub)
                {
                    if (DataStore.ClubCatalog.TryGetItemById(s.ShardItemID, out GolfClub c))
                    {
                        card.SetReward(c.DisplayName, c.ItemId, reward.Amount, ChestReward.RewardType.CLUB);
                        bool found = false;
                        // Stacks onto an existing shard by adding to RemainingUses. For example,
                        // an entry with 2 and a reward of 3 leaves 5. Only when no entry matches
                        // is a new one added.
                        foreach (var shard in DataStore.LocalPlayerData.Inventory.Shards)
                        {
                            if (shard.InstanceData.ItemId == s.ItemId)
                            {
                                shard.InstanceData.RemainingUses += reward.Amount;
                                found = true;
                                break;
                            }
                        }
                        if(!found)
                        {
                            ItemInstance instance = new ItemInstance { ItemId = s.ItemId };
                            instance.RemainingUses = reward.Amount;
                            InventoryItem<Shard> inventoryShard = new InventoryItem<Shard>(s, instance);
                            DataStore.LocalPlayerData.Inventory.Shards.Add(inventoryShard);
                        }
                    }
                    else
                    {
                        // A missing catalog entry still spawns the card below, but with the
                        // prefab's default text.
                        Debug.LogError("No club with ID: " + s.ShardItemID);
                    }
                }
                else if (s.ShardType == ShardTypes.Skin)
                {
                    if (DataStore.SkinCatalog.TryGetItemById(s.ShardItemID, out NinjaSkin sk))
                    {
                        card.SetReward(sk.DisplayName, sk.ItemId, reward.Amount, ChestReward.RewardType.SKIN);
                        bool found = false;
                        foreach (var shard in DataStore.LocalPlayerData.Inventory.Shards)
                        {
                            if (shard.InstanceData.ItemId == s.ItemId)
                            {
                                shard.InstanceData.RemainingUses += reward.Amount;
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            ItemInstance instance = new ItemInstance { ItemId = s.ItemId };
                            instance.RemainingUses = reward.Amount;
                            InventoryItem<Shard> inventoryShard = new InventoryItem<Shard>(s, instance);
                            DataStore.LocalPlayerData.Inventory.Shards.Add(inventoryShard);
                        }
                    }
                    else
                    {
                        Debug.LogError("No skin with ID: " + s.ShardItemID);
                    }
                }
                else if (s.ShardType == ShardTypes.Weapon)
                {
                    if (DataStore.WeaponCatalog.TryGetItemById(s.ShardItemID, out Weapon w))
                    {
                        card.SetReward(w.DisplayName, w.ItemId, reward.Amount, ChestReward.RewardType.WEAPON);
                        bool found = false;
                        foreach (var shard in DataStore.LocalPlayerData.Inventory.Shards)
                        {
                            if (shard.InstanceData.ItemId == s.ItemId)
                            {
                                shard.InstanceData.RemainingUses += reward.Amount;
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            ItemInstance instance = new ItemInstance { ItemId = s.ItemId };
                            instance.RemainingUses = reward.Amount;
                            InventoryItem<Shard> inventoryShard = new InventoryItem<Shard>(s, instance);
                            DataStore.LocalPlayerData.Inventory.Shards.Add(inventoryShard);
                        }
                    }
                    else
                    {
                        Debug.LogError("No weapon with ID: " + s.ShardItemID);
                    }
                }
            }

            // For example, the third reward with no debug cards finds two cards in the list and
            // fires "Spawn3".
            card.GetComponent<Animator>().SetTrigger("Spawn" + (cards.Count + 1));
            cards.Add(card);
        }
    }

    public void ShowCollectButton()
    {
        collectButton.SetActive(true);
    }

    public void CollectButton()
    {
        // The scene change waits for the reload callback, so the menu opens only after the server
        // data has been fetched again.
        PlayFabManager.ReloadUserReadOnlyData(delegate ()
        {
            mainController.TransitionToMainMenu();
        });
    }

    public void PlayThudSound()
    {
        // The sound controller is optional, so a screen without one stays silent.
        if (chestSoundController)
        {
            chestSoundController.PlayThud();
        }
    }

    public void PlayOpenSound()
    {
        if (chestSoundController)
        {
            chestSoundController.PlayOpen();
        }
    }
}
