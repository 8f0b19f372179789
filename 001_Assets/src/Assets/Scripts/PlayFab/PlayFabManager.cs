/*
 * Logs in to PlayFab with the Android device ID and loads the player's title data, read-only data,
 * currencies, profile, catalog and inventory into the static DataStore, then builds the player's
 * inventory and current equipment from them. Loading is tracked by the waitForLoad list: each
 * DataItemLoaded call removes one item, runs any DataLoadedAction whose required items are all
 * done, and raises SendHasAllData the first time the list is empty. Skin and weapon selections are
 * queued in updateUserData and sent from Update, with at most one request in flight, while club
 * selections are sent at once. The rest wraps purchases, chest CloudScript calls, server time,
 * statistics and news.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using NGCore.Data;
using NGCore.DailyChallenge;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Chest = NGCore.Data.Chest;

public class PlayFabManager : MonoBehaviour
{
    /// <summary>
    /// Set to true only inside OnLoginSuccess, after the server time has arrived and the login
    /// payload has been processed.
    /// </summary>
    public static bool IsLoggedIn { get; private set; }
    public static string DisplayName { get; set; }
    /// <summary>
    /// CalculateTimeSpan subtracts this value, so it must be set before any read-only data or title
    /// data is turned into remaining times; OnLoginSuccess and ReloadUserReadOnlyData set it first
    /// for that reason.
    /// </summary>
    public static DateTime ServerTime { get; private set; }
    public static string PlayFabId { get; private set; }
    public static string PlayFabSessionTicket { get; private set; }
    public static bool IsNewPlayer { get; set; }

    /// <summary>
    /// Raised whenever balances are replaced or adjusted locally; the sender is the manager
    /// instance and the event args are null.
    /// </summary>
    public static event EventHandler OnVirtualCurrenciesUpdated;
    /// <summary>
    /// Guards SendHasAllData so it is raised at most once, even if items are marked loaded again
    /// later.
    /// </summary>
    private bool sentAllDataLoaded;
    
    /// <summary>
    /// Pending private user data writes, keyed by save key. The skin and weapon setters overwrite
    /// entries through the indexer, so only the latest value per key is sent; SaveNewClubInventory
    /// uses Add, which throws if that key is already pending.
    /// </summary>
    private Dictionary<string, string> updateUserData = new Dictionary<string, string>();

    /// <summary>
    /// Load items still outstanding. SendHasAllData fires only once this is empty, so Username
    /// keeps it waiting until a display name is known.
    /// </summary>
    private List<DataLoadItem> waitForLoad = new List<DataLoadItem>
    {
        DataLoadItem.Catalog,
        DataLoadItem.Username,
        DataLoadItem.UserData,
        DataLoadItem.Inventory,
        DataLoadItem.PlayerProfile
    };
    
    /// <summary>
    /// Used when fetching the catalog and when buying tours; the catalog fetched here is the one
    /// every DataStore catalog is filled from.
    /// </summary>
    public const string CurrentCatalogVersion = "190118";
    
    /// <summary>
    /// Statistic names used by GetExperience and GetPlayerStatistics.
    /// </summary>
    public const string ExperienceStatName = "Exp";
    public const string StrokeStatName = "Strokes";
    public const string EnemyStatName = "EnemyKills";
    public const string GamesPlayedStatName = "GamesPlayed";
    public const string CoinsStatName = "CoinsCollected";
    public const string BallDistanceStatName = "BallDistanceTraveled";

    /// <summary>
    /// Actions waiting on sets of load items; CheckLoadActions shrinks each action's list and drops
    /// the action once its callback has run.
    /// </summary>
    private List<DataLoadedAction> dataLoadedActions;
    
    /// <summary>
    /// Raw owned item instances, taken from the login payload or from a GetUserInventory call;
    /// every Load and Add method scans this list.
    /// </summary>
    private List<ItemInstance> playerItems;

    private void Awake()
    {
        updateUserData = new Dictionary<string, string>();
        // The only registered action runs LoadInventory once both Catalog and Inventory are
        // marked, in whichever order they arrive, because building the inventory needs catalog
        // entries to match instances against.
        dataLoadedActions = new List<DataLoadedAction>
        {
            new DataLoadedAction
            {
                RequiredItems = new List<DataLoadItem>
                {
                    DataLoadItem.Catalog,
                    DataLoadItem.Inventory
                },
                Callback = LoadInventory
            }
        };
    }

    private void OnEnable()
    {
        // Club selection changes are saved straight away through SaveCurrentClub; the matching
        // unsubscribe in OnDisable keeps a disabled manager from saving.
        EventManager.OnClubSelectionChanged += OnClubSelectionChanged;
    }

    private void OnDisable()
    {
        EventManager.OnClubSelectionChanged -= OnClubSelectionChanged;
    }

    private void Start()
    {
        // With no network no login is tried: the pending list is cleared and a connection failure
        // event is raised instead.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            waitForLoad.Clear();
            EventManager.SendConnectionFailure();
            return;
        }

        Login();
    }

    private bool isUpdateUserDataRequestInFlight;

    private void Update()
    {
        // Never allow more than one UpdateUserDataRequest() to be in flight.
        if (!isUpdateUserDataRequestInFlight && updateUserData.Count > 0)
        {
            // The request carries the pending dictionary and marks the data private.
            var updateUserDataRequest = new UpdateUserDataRequest
            {
                Data = updateUserData,
                Permission = UserDataPermission.Private
            };

            // Set before the call so later frames skip sending until this request has finished.
            isUpdateUserDataRequestInFlight = true;
            PlayFabClientAPI.UpdateUserData(updateUserDataRequest, (updateResult) =>
                {
                    // Cleared on success and on failure alike, so later queued writes are still
                    // sent.
                    isUpdateUserDataRequestInFlight = false;
                    Debug.Log("Updated user data");
                },
                (error) =>
                {
                    // The entries of a failed request were already cleared below, so they are not
                    // queued again.
                    isUpdateUserDataRequestInFlight = false;
                    Debug.LogError($"Failed to update user data: {error.GenerateErrorReport()}");
                });

            // Cleared right after issuing the request, so anything queued from now on goes out in
            // the next request.
            updateUserData.Clear();
        }
    }

    private void Login()
    {
        // Asks for all of these in the login response, so OnLoginSuccess can fill items, user
        // data, title data, currencies and profile without separate requests.
        var infoRequestParameters = new GetPlayerCombinedInfoRequestParams
        {
            GetTitleData = true,
            GetUserInventory = true,
            GetUserVirtualCurrency = true,
            GetPlayerProfile = true,
            GetUserData = true,
            GetUserReadOnlyData = true
        };
        // CreateAccount makes an unknown device create a new account, which the result reports
        // through NewlyCreated.
        var request = new LoginWithAndroidDeviceIDRequest
        {
            AndroidDeviceId = PlayFabSettings.DeviceUniqueIdentifier,
            AndroidDevice = SystemInfo.deviceModel,
            CreateAccount = true,
            OS = SystemInfo.operatingSystem,
            InfoRequestParameters = infoRequestParameters
        };
        PlayFabClientAPI.LoginWithAndroidDeviceID(request, OnLoginSuccess, OnLoginFailure);
    }

    private void GetPlayerProfile()
    {
        // On success the profile is broadcast and PlayerProfile marked loaded; on error only a log
        // is written, so that item stays pending.
        PlayFabClientAPI.GetPlayerProfile(new GetPlayerProfileRequest(),
            profileResult =>
            {
                EventManager.SendGetPlayerProfileData(profileResult.PlayerProfile);
                DataItemLoaded(DataLoadItem.PlayerProfile);
            }, 
            error =>
            {
                Debug.LogError($"Error getting player profile: {error.GenerateErrorReport()}");
            });
    }

    private void GetItemCatalog()
    {
        var request = new GetCatalogItemsRequest
        {
            CatalogVersion = CurrentCatalogVersion
        };

        // On failure only a log is written, so Catalog stays pending and LoadInventory never runs.
        PlayFabClientAPI.GetCatalogItems(request, OnGetCatalog,
            error => { Debug.LogError($"Error getting catalog items: {error.GenerateErrorReport()}"); });
    }

    private void OnGetCatalog(GetCatalogItemsResult result)
    {
        // Items the factory cannot turn into a known type come back null and are skipped.
        foreach (var catalogItem in result.Catalog)
        {
            var ngCatalogItem = NGCatalogItem.CreateFromPlayFabCatalogItem(catalogItem);
            var item = NGDataFactory.CreateFromCatalogItem(ngCatalogItem);
            
            if (item != null)
            {
                AddItemToCatalog(item);
            }
        }
        
        // Marking the catalog loaded may run LoadInventory at once when Inventory is already
        // marked, as it is on the login path.
        DataItemLoaded(DataLoadItem.Catalog);
    }

    private void AddItemToCatalog(Item item)
    {
        // Routes by the ItemClass string; any class not listed here is dropped. The as casts give
        // null when the object is not of the expected type.
        switch (item.ItemClass)
        {
            case "GolfClub":
                DataStore.ClubCatalog.AddItem(item as GolfClub);
                break;
            case "Tour":
                DataStore.TourCatalog.AddItem(item as Tour);
                break;
            case "Chest":
                DataStore.ChestCatalog.AddItem(item as Chest);
                break;
            case "NinjaSkin":
                DataStore.SkinCatalog.AddItem(item as NinjaSkin);
                break;
            case "Weapon":
                DataStore.WeaponCatalog.AddItem(item as Weapon);
                break;
            case "IAP":
                DataStore.IapCatalog.AddItem(item as IapItem);
                break;
            case "Shard":
                DataStore.ShardCatalog.AddItem(item as Shard);
                break;
            // Add new items here based on their CatalogItem.ItemClass property
        }
    }

    private void AddClubsToPlayerInventory()
    {
        // Each owned instance is matched by ItemId against the club catalog; instances of other
        // kinds find no match and are skipped.
        foreach (var playerItem in playerItems)
        {
            GolfClub catalogItem;
            if (DataStore.ClubCatalog.TryGetItemById(playerItem.ItemId, out catalogItem))
            {
                AddGolfClubToInventory(catalogItem, playerItem);
            }
        }
    }

    private void AddShardsToPlayerInventory()
    {
        // Same matching as for clubs, against the shard catalog.
        foreach (var playerItem in playerItems)
        {
            Shard catalogItem;
            if (DataStore.ShardCatalog.TryGetItemById(playerItem.ItemId, out catalogItem))
            {
                AddShardToInventory(catalogItem, playerItem);
            }
        }
    }

    private void LoadInventory()
    {
        // A fresh inventory replaces any earlier one. Clubs must be added before the
        // saved-selection lookup, because LoadCurrentClubFromSaveData looks for saved instance IDs
        // among Clubs.
        DataStore.LocalPlayerData.Inventory = new PlayerInventory();
        AddClubsToPlayerInventory();
        AddShardsToPlayerInventory();

        // Each value is true when a saved selection key existed for that club type, false when a
        // default must be chosen.
        var savedLookup = new Dictionary<ClubType, bool>
        {
            {ClubType.Driver, LoadCurrentClubFromSaveData(ClubType.Driver)},
            {ClubType.Wood, LoadCurrentClubFromSaveData(ClubType.Wood)},
            {ClubType.Iron, LoadCurrentClubFromSaveData(ClubType.Iron)},
            {ClubType.NinjaIron, LoadCurrentClubFromSaveData(ClubType.NinjaIron)},
            {ClubType.Putter, LoadCurrentClubFromSaveData(ClubType.Putter)},
            {ClubType.Wedge, LoadCurrentClubFromSaveData(ClubType.Wedge)}
        };

        SaveNewClubInventory(savedLookup);

        LoadChests();

        LoadSkins();

        LoadWeapons();
    }

    /// <summary>
    /// For every club type without a saved selection, picks the first owned club of that type as
    /// current and queues it to be saved. First throws if the player owns no club of a type that
    /// needs a default.
    /// </summary>
    private void SaveNewClubInventory(Dictionary<ClubType, bool> savedLookup)
    {
        var updateData = new Dictionary<string, string>();
        
        foreach (var saved in savedLookup)
        {
            if (saved.Value)
            {
                continue;
            }

            var defaultData = DataStore.LocalPlayerData.Inventory.Clubs.First(item => item.CatalogData.ClubType == saved.Key);
            // Builds the save key from the club type, so ClubType.Wood gives "CurrentWood".
            var playerKey = $"Current{defaultData.CatalogData.ClubType}";
            
            updateData.Add(playerKey, defaultData.InstanceData.ItemInstanceId);
            
            switch (saved.Key)
            {
                case ClubType.Driver:
                    DataStore.LocalPlayerData.Inventory.CurrentDriver = defaultData;
                    break;
                case ClubType.Wood:
                    DataStore.LocalPlayerData.Inventory.CurrentWood = defaultData;
                    break;
                case ClubType.Iron:
                    DataStore.LocalPlayerData.Inventory.CurrentIron = defaultData;
                    break;
                case ClubType.NinjaIron:
                    DataStore.LocalPlayerData.Inventory.CurrentNinjaIron = defaultData;
                    break;
                case ClubType.Putter:
                    DataStore.LocalPlayerData.Inventory.CurrentPutter = defaultData;
                    break;
                case ClubType.Wedge:
                    DataStore.LocalPlayerData.Inventory.CurrentWedge = defaultData;
                    break;
            }
        }
        
        // Moves the new defaults into the shared queue, which Update then sends in a single
        // request.
        if (updateData.Count > 0)
        {
            foreach (var entry in updateData)
            {
                updateUserData.Add(entry.Key, entry.Value);
            }
        }
    }

    /// <summary>
    /// Returns true whenever the save key exists, even when the saved instance is no longer owned;
    /// in that case an offline placeholder club becomes current. Returns false only when the key is
    /// missing, so the caller picks an owned default.
    /// </summary>
    private bool LoadCurrentClubFromSaveData(ClubType clubType)
    {
        var key = SaveDataKeys.ClubTypeToSaveKey(clubType);

        // userData comes from the login payload or GetUserData and must be set before
        // LoadInventory runs.
        if (userData.ContainsKey(key))
        {
            string instanceId = userData[key].Value;
            
            InventoryItem<GolfClub> club;
            if (DataStore.LocalPlayerData.Inventory.Clubs.Any(item => item.InstanceData.ItemInstanceId == instanceId))
            {
                club = DataStore.LocalPlayerData.Inventory.Clubs.First(item => item.InstanceData.ItemInstanceId == instanceId);
            }
            else
            {
                club = GetDefaultClub(clubType);
            }
            
            // Written through the CurrentClubs dictionary, whereas SaveNewClubInventory sets the
            // per-type properties.
            DataStore.LocalPlayerData.Inventory.CurrentClubs[clubType] = club;

            return true;
        }

        return false;
    }

    private InventoryItem<GolfClub> GetDefaultClub(ClubType clubType)
    {
        // Placeholder club named "Offline" plus the type, with fixed values and an empty instance,
        // used when the saved instance is no longer owned.
        return new InventoryItem<GolfClub>(
            new GolfClub(
                $"Offline {clubType}",
                clubType,
                1.0f,
                1.0f,
                1.0f,
                1.0f,
                1.0f,
                0,
                0),
            new ItemInstance());
    }

    private void LoadChests()
    {
        // Adds every owned instance that matches a chest catalog entry.
        foreach (var playerItem in playerItems)
        {
            Chest catalogItem;
            if (DataStore.ChestCatalog.TryGetItemById(playerItem.ItemId, out catalogItem))
            {
                AddChestToInventory(catalogItem, playerItem);
            }
        }
    }

    /// <summary>
    /// Adds owned skins, then restores the saved current skin if that instance is still owned.
    /// Otherwise it falls back to an owned "NinjaMale" skin, saved through SaveCurrentSkin, or
    /// failing that to an unsaved placeholder built from the catalog entry.
    /// </summary>
    private void LoadSkins()
    {
        foreach (var playerItem in playerItems)
        {
            NinjaSkin catalogItem;
            if (DataStore.SkinCatalog.TryGetItemById(playerItem.ItemId, out catalogItem))
            {
                var newSkin = new InventoryItem<NinjaSkin>(catalogItem, playerItem);
                DataStore.LocalPlayerData.Inventory.Skins.Add(newSkin);
            }
        }
        
        var key = "CurrentSkin";

        if (userData.ContainsKey(key))
        {
            string instanceId = userData[key].Value;
            var savedSkin = DataStore.LocalPlayerData.Inventory.Skins.FirstOrDefault(
                skin => skin.InstanceData.ItemInstanceId == instanceId);
            
            if (savedSkin != null)
            {
                DataStore.LocalPlayerData.Inventory.CurrentSkin = savedSkin;
            }
        }

        if (DataStore.LocalPlayerData.Inventory.CurrentSkin == null)
        {
            var defaultSkin =
                DataStore.LocalPlayerData.Inventory.Skins.FirstOrDefault(skin => skin.CatalogData.ItemId == "NinjaMale");
            if (defaultSkin != null)
            {
                // CurrentSkin is null at this point, so SaveCurrentSkin passes its same-instance
                // check, sets the skin and queues it for saving.
                SaveCurrentSkin(defaultSkin);
            }
            else
            {
                NinjaSkin catalogItem;
                // If the catalog has no "NinjaMale" entry either, the method returns with
                // CurrentSkin still null.
                if (!DataStore.SkinCatalog.TryGetItemById("NinjaMale", out catalogItem))
                {
                    Debug.LogError("Failed to find the default skin in the skin catalog!");
                    return;
                }
                
                Debug.LogError("Your inventory is missing the default 'NinjaMale' skin. Add it in PlayFab!");
                // Built with an empty instance and set directly rather than through
                // SaveCurrentSkin, so nothing is queued for saving.
                var defaultItemSkin = new InventoryItem<NinjaSkin>(catalogItem, new ItemInstance());
                DataStore.LocalPlayerData.Inventory.CurrentSkin = defaultItemSkin;
            }
        }
    }
    
    /// <summary>
    /// Same flow as LoadSkins for weapons, with "Katana" as the default item ID.
    /// </summary>
    private void LoadWeapons()
    {
        foreach (var playerItem in playerItems)
        {
            Weapon catalogItem;
            if (DataStore.WeaponCatalog.TryGetItemById(playerItem.ItemId, out catalogItem))
            {
                var newWeapon = new InventoryItem<Weapon>(catalogItem, playerItem);
                DataStore.LocalPlayerData.Inventory.Weapons.Add(newWeapon);
            }
        }

        const string key = "CurrentWeapon";
        if (userData.ContainsKey(key))
        {
            string instanceId = userData[key].Value;
            var savedWeapon = DataStore.LocalPlayerData.Inventory.Weapons.FirstOrDefault(
                weapon => weapon.InstanceData.ItemInstanceId == instanceId);
            
            if (savedWeapon != null)
            {
                DataStore.LocalPlayerData.Inventory.CurrentWeapon = savedWeapon;
            }
        }

        if (DataStore.LocalPlayerData.Inventory.CurrentWeapon == null)
        {
            var defaultWeapon =
                DataStore.LocalPlayerData.Inventory.Weapons.FirstOrDefault(weapon =>
                    weapon.CatalogData.ItemId == "Katana");
            if (defaultWeapon != null)
            {
                // CurrentWeapon is null here, so SaveCurrentWeapon sets the Katana and queues it
                // for saving.
                SaveCurrentWeapon(defaultWeapon);
            }
            else
            {
                Weapon catalogItem;
                if (!DataStore.WeaponCatalog.TryGetItemById("Katana", out catalogItem))
                {
                    Debug.LogError("Failed to find the Katana in the weapon catalog!");
                    return;
                }
                
                Debug.LogError("Your inventory is missing the default Katana. Add it in PlayFab!");
                // Placeholder with an empty instance, set directly so nothing is queued for
                // saving.
                var defaultItemWeapon = new InventoryItem<Weapon>(catalogItem, new ItemInstance());
                DataStore.LocalPlayerData.Inventory.CurrentWeapon = defaultItemWeapon;
            }
        }
    }
    
    /// <summary>
    /// Does nothing for null or for the instance that is already current. Otherwise it sets the
    /// skin locally and queues its instance ID under "CurrentSkin" for the next Update flush.
    /// </summary>
    public void SaveCurrentSkin(InventoryItem<NinjaSkin> currentSkin)
    {
        if (currentSkin == null ||
            currentSkin.InstanceData.ItemInstanceId ==
            DataStore.LocalPlayerData.Inventory.CurrentSkin?.InstanceData.ItemInstanceId)
        {
            return;
        }

        DataStore.LocalPlayerData.Inventory.CurrentSkin = currentSkin;

        // A skin without instance data is still set as current locally, but nothing is queued for
        // saving.
        if (DataStore.LocalPlayerData.Inventory.CurrentSkin.InstanceData == null)
        {
            Debug.LogError("The CurrentSkin has no instance data, so we can't save it to PlayFab");
            return;
        }
        
        updateUserData["CurrentSkin"] = DataStore.LocalPlayerData.Inventory.CurrentSkin.InstanceData.ItemInstanceId;
    }

    /// <summary>
    /// Same rules as SaveCurrentSkin, under the "CurrentWeapon" key.
    /// </summary>
    public void SaveCurrentWeapon(InventoryItem<Weapon> currentWeapon)
    {
        if (currentWeapon == null ||
            currentWeapon.InstanceData.ItemInstanceId ==
            DataStore.LocalPlayerData.Inventory.CurrentWeapon?.InstanceData.ItemInstanceId)
        {
            return;
        }

        DataStore.LocalPlayerData.Inventory.CurrentWeapon = currentWeapon;

        if (DataStore.LocalPlayerData.Inventory.CurrentWeapon.InstanceData == null)
        {
            Debug.LogError("The CurrentWeapon has no instance data, so we can't save it to PlayFab");
            return;
        }
        
        updateUserData["CurrentWeapon"] = DataStore.LocalPlayerData.Inventory.CurrentWeapon.InstanceData.ItemInstanceId;
    }

    private void AddGolfClubToInventory(GolfClub club, ItemInstance playerItem)
    {
        // Pairs the catalog data with the owned instance; the other Add helpers below do the same
        // for their own lists.
        var item = new InventoryItem<GolfClub>(club, playerItem);
        DataStore.LocalPlayerData.Inventory.Clubs.Add(item);
    }

    private void AddTourToInventory(Tour tour, ItemInstance playerItem)
    {
        var item = new InventoryItem<Tour>(tour, playerItem);
        DataStore.LocalPlayerData.Inventory.Tours.Add(item);
    }

    private void AddChestToInventory(Chest chest, ItemInstance playerItem)
    {
        var item = new InventoryItem<Chest>(chest, playerItem);
        DataStore.LocalPlayerData.Inventory.Chests.Add(item);
    }

    private void AddShardToInventory(Shard shard, ItemInstance playerItem)
    {
        var item = new InventoryItem<Shard>(shard, playerItem);
        DataStore.LocalPlayerData.Inventory.Shards.Add(item);
    }

    /// <summary>
    /// Private user data records keyed by save key, read by the Load methods when choosing current
    /// equipment.
    /// </summary>
    private Dictionary<string, UserDataRecord> userData;

    private void GetUserData()
    {
        // Asks only for the keys SaveDataKeys lists; on success the records replace userData and
        // UserData is marked loaded.
        var request = new GetUserDataRequest
        {
            Keys = SaveDataKeys.GetSaveDataKeys()
        };

        PlayFabClientAPI.GetUserData(request,
            userDataResult =>
            {
                userData = userDataResult.Data;
                DataItemLoaded(DataLoadItem.UserData);
            }, error => { Debug.Log($"Error getting user data: {error.GenerateErrorReport()}"); });
    }

    private void GetUserInventory()
    {
        // Replaces playerItems, refreshes balances and marks Inventory loaded; on error only a log
        // is written and Inventory stays pending.
        PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(),
            userInventoryResult =>
            {
                playerItems = userInventoryResult.Inventory;
                
                SetVirtualCurrencyBalances(userInventoryResult.VirtualCurrency);
                
                DataItemLoaded(DataLoadItem.Inventory);
            },
            error => { Debug.Log($"Error getting user inventory: {error.GenerateErrorReport()}"); });
    }

    /// <summary>
    /// Clears the local chest list before the request, then rebuilds it from a fresh inventory. The
    /// three named chest IDs are looked up explicitly and any other owned item is added if it
    /// matches a chest catalog entry. onSuccess runs only on success; on error the list stays
    /// empty.
    /// </summary>
    public static void GetStarEnemyChest(Action onSuccess)
    {
        DataStore.LocalPlayerData.Inventory.Chests.Clear();
        
        PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(), (userInventoryResult) =>
        {
            foreach (var item in userInventoryResult.Inventory)
            {
                if (item.ItemId == "StarChest")
                {
                    DataStore.ChestCatalog.TryGetItemById("StarChest", out Chest catalogChest);
                    if (catalogChest.ItemId == "StarChest")
                    {
                        var inventoryChest = new InventoryItem<Chest>(catalogChest, item);
                        DataStore.LocalPlayerData.Inventory.Chests.Add(inventoryChest);
                    }
                }
                else if (item.ItemId == "EnemyChest")
                {
                    DataStore.ChestCatalog.TryGetItemById("EnemyChest", out Chest catalogChest);
                    if (catalogChest.ItemId == "EnemyChest")
                    {
                        var inventoryChest = new InventoryItem<Chest>(catalogChest, item);
                        DataStore.LocalPlayerData.Inventory.Chests.Add(inventoryChest);
                    }
                }
                else if (item.ItemId == "DailyChallengeChest")
                {
                    DataStore.ChestCatalog.TryGetItemById("DailyChallengeChest", out Chest catalogChest);
                    if (catalogChest.ItemId == "DailyChallengeChest")
                    {
                        var inventoryChest = new InventoryItem<Chest>(catalogChest, item);
                        DataStore.LocalPlayerData.Inventory.Chests.Add(inventoryChest);
                    }
                }
                else if (DataStore.ChestCatalog.TryGetItemById(item.ItemId, out Chest chest))
                {
                    DataStore.LocalPlayerData.Inventory.Chests.Add(new InventoryItem<Chest>(chest, item));
                }
            }
            
            onSuccess();
        },
        error => { Debug.Log($"Error getting user inventory: {error.GenerateErrorReport()}"); });
    }

    /// <summary>
    /// Logs in again after two seconds; this repeats as long as InitialAccountCreationComplete
    /// returns false.
    /// </summary>
    private IEnumerator WaitForAccountCreation()
    {
        // Wait for a moment while the account is created
        yield return new WaitForSeconds(2);
        Login();
    }
    
    /// <summary>
    /// Returns false for a newly created account and for one that owns no item of class GolfClub;
    /// only an account with a club counts as complete. A new account also resets the intro-shown
    /// preference to 0.
    /// </summary>
    private bool InitialAccountCreationComplete(LoginResult result)
    {
        if (result.NewlyCreated)
        {
            IsNewPlayer = true;
            // This is a new account. Don't go past here.
            PlayerPrefs.SetInt("ng_has_shown_intro", 0);
            PlayerPrefs.Save();
            return false;
        }

        // This is an existing account. See if they have played before (that they have golf clubs in their inventory).
        foreach (var item in result.InfoResultPayload.UserInventory)
        {
            if (item.ItemClass.Equals("GolfClub"))
            {
                return true;
            }
        }

        // This is an account that has been created, but did not finish playing tutorial.
        return false;
    }
    
    /// <summary>
    /// Stores the ID and session ticket, retries login while the account is incomplete, and
    /// otherwise fetches server time before processing anything time-based.
    /// </summary>
    private void OnLoginSuccess(LoginResult result)
    {
        Debug.Log("Logged in to PlayFab");

        PlayFabId = result.PlayFabId;
        PlayFabSessionTicket = result.SessionTicket;

        // Check to see if this is a new account. Don't go past this if new or not played before
        if (!InitialAccountCreationComplete(result))
        {
            StartCoroutine(WaitForAccountCreation());
            return;
        }

        // Taken from the login payload, so this path needs no separate GetUserInventory or
        // GetUserData calls.
        playerItems = result.InfoResultPayload.UserInventory;
        userData = result.InfoResultPayload.UserData;
        
        GetServerTime(serverTime =>
        {
            // Set first because ReadTitleData and LoadReadOnlyData both convert stored times with
            // CalculateTimeSpan.
            ServerTime = serverTime;
            ReadTitleData(result.InfoResultPayload.TitleData);
            LoadReadOnlyData(result);
            SetVirtualCurrencyBalances(result.InfoResultPayload.UserVirtualCurrency);
            EventManager.SendGetPlayerProfileData(result.InfoResultPayload.PlayerProfile);

            // Inventory and UserData are marked before the catalog is requested, so LoadInventory
            // runs when OnGetCatalog marks Catalog.
            DataItemLoaded(DataLoadItem.UserData);
            DataItemLoaded(DataLoadItem.Inventory);
            DataItemLoaded(DataLoadItem.PlayerProfile);

            GetItemCatalog();

            IsLoggedIn = true;
            
            // Username is marked only when a display name is already known; otherwise it stays
            // pending until UpdateUserName succeeds.
            if (!string.IsNullOrEmpty(DisplayName))
            {
                DataItemLoaded(DataLoadItem.Username);
            }
        }, () =>
        {
            // If the server time cannot be read, nothing is marked loaded and a connection failure
            // event is raised.
            Debug.LogError("Failed to get server time!");
            EventManager.SendConnectionFailure();
        });
    }

    /// <summary>
    /// Refreshes the server time and then the read-only data. The callback runs on success and on
    /// either error, so the caller always continues; when the time request fails, the data is not
    /// reloaded.
    /// </summary>
    public static void ReloadUserReadOnlyData(Action callback)
    {
        GetServerTime(serverTime =>
        {
            ServerTime = serverTime;
            PlayFabClientAPI.GetUserReadOnlyData(new GetUserDataRequest(),
                result =>
                {
                    ProcessUserReadOnlyData(result.Data);
                    callback?.Invoke();
                },
                error =>
                {
                    Debug.LogError(error.GenerateErrorReport());
                    callback?.Invoke();
                });
        }, () =>
        {
            callback?.Invoke();
        });
    }

    /// <summary>
    /// Each timer is used only when both of its keys are present. Times are epoch milliseconds
    /// turned into seconds left from ServerTime; a time 90.7 s after server time gives 90, and a
    /// past time gives a negative value. long.Parse and int.Parse throw on text that is not a
    /// number.
    /// </summary>
    private static void ProcessUserReadOnlyData(Dictionary<string, UserDataRecord> readOnlyData)
    {
        if (readOnlyData.ContainsKey("KillChestTime") && readOnlyData.ContainsKey("KillCount"))
        {
            var killChestTime = CalculateTimeSpan(long.Parse(readOnlyData["KillChestTime"].Value));
            DataStore.LocalPlayerData.SecondsRemainingNinjasKilledChest = (long)killChestTime.TotalSeconds;
            DataStore.LocalPlayerData.CurrentEnemiesKilled = int.Parse(readOnlyData["KillCount"].Value);
        }

        if (readOnlyData.ContainsKey("StarChestTime") && readOnlyData.ContainsKey("StarCount"))
        {
            var starChestTime = CalculateTimeSpan(long.Parse(readOnlyData["StarChestTime"].Value));
            DataStore.LocalPlayerData.SecondsRemainingStarChest = (long)starChestTime.TotalSeconds;
            DataStore.LocalPlayerData.CurrentStars = int.Parse(readOnlyData["StarCount"].Value);
        }

        if (readOnlyData.ContainsKey("DailyChallengeAttemptsRemaining"))
        {
            DataStore.LocalPlayerData.DailyChallengeTicketCount =
                int.Parse(readOnlyData["DailyChallengeAttemptsRemaining"].Value);
        }

        // Parsed with TryParse, so an unreadable value leaves the ad reward count as it was.
        if (readOnlyData.ContainsKey("AdRewardsRemaining") &&
            int.TryParse(readOnlyData["AdRewardsRemaining"].Value, out var adRewardsRemaining))
        {
            IronSourceHelper.AdRewardsAvailable = adRewardsRemaining;
        }
    }

    private void LoadReadOnlyData(LoginResult result)
    {
        ProcessUserReadOnlyData(result.InfoResultPayload.UserReadOnlyData);
    }

    /// <summary>
    /// Positive when the given time is after ServerTime. For example, ServerTime plus 5000 ms gives
    /// 5 seconds.
    /// </summary>
    public static TimeSpan CalculateTimeSpan(long msSinceEpoch)
    {
        return TimeUtil.ConvertEpoch(msSinceEpoch) - ServerTime;
    }

    /// <summary>
    /// Every key is optional; a key that is absent leaves the matching DataStore value as it was.
    /// </summary>
    private void ReadTitleData(Dictionary<string, string> titleData)
    {
        if (titleData.ContainsKey("ResortData"))
        {
            DataStore.ResortData = ResortData.CreateFromJson(titleData["ResortData"]);
        }

        if (titleData.ContainsKey("DailyChallengeData"))
        {
            DataStore.DailyChallengeData = DailyChallengeData.CreateFromJson(titleData["DailyChallengeData"]);
        }

        if (titleData.ContainsKey("CurrentDailyChallenge"))
        {
            var currentChallengeString = titleData["CurrentDailyChallenge"];
            // Its endTime becomes the timer's remaining seconds, and its ID selects the challenge
            // from the DailyChallengeData parsed just above. Find returns null when no challenge
            // has that ID.
            var currentChallenge = JsonConvert.DeserializeObject<CloudScriptFunctions.GetDailyChallengeResult>(currentChallengeString);
            Timers.DailyChallengeTimer.TimeRemaining = (float)CalculateTimeSpan(currentChallenge.endTime).TotalSeconds;
            Timers.DailyChallengeTimer.CurrentState = Timers.TimerState.Started;
            DataStore.LocalPlayerData.DailyChallenge = DataStore.DailyChallengeData.DailyChallenges.Find(challenge => challenge.ID == currentChallenge.ID);
        }

        if (titleData.ContainsKey("IAP"))
        {
            DataStore.IAPData = IAPData.CreateFromJson(titleData["IAP"]);
            // Init runs after IAPData is set, on the first IAP object found in the scene.
            FindObjectOfType<IAP>().Init();
        }

        // Thresholds are overwritten only when the value parses as an integer.
        if (titleData.ContainsKey(DataStore.EnemyChestEnemiesRequiredKey) && int.TryParse(titleData[DataStore.EnemyChestEnemiesRequiredKey], out int enemyResult))
        {
            DataStore.EnemyChestEnemiesRequired = enemyResult;
        }
        
        if (titleData.ContainsKey(DataStore.StarChestStarsRequiredKey) && int.TryParse(titleData[DataStore.StarChestStarsRequiredKey], out int starResult))
        {
            DataStore.StarChestStarsRequired = starResult;
        }

        if (titleData.ContainsKey("UpgradeData"))
        {
            DataStore.UpgradeData = UpgradeData.CreateFromJson(titleData["UpgradeData"]);
        }
    }

    private void OnLoginFailure(PlayFabError error)
    {
        // Login errors only raise a connection failure event; no retry is scheduled here.
        Debug.LogError($"Failed to login: {error.GenerateErrorReport()}");
        EventManager.SendConnectionFailure();
    }

    /// <summary>
    /// A currency code missing from the server balances leaves that local balance unchanged.
    /// </summary>
    private void SetVirtualCurrencyBalances(Dictionary<string, int> currencyBalances)
    {
        if (currencyBalances.ContainsKey(CurrencyTypes.CurrencyTypeGems))
        {
            DataStore.LocalPlayerData.Gems = currencyBalances[CurrencyTypes.CurrencyTypeGems];
        }

        if (currencyBalances.ContainsKey(CurrencyTypes.CurrencyTypeGold))
        {
            DataStore.LocalPlayerData.Gold = currencyBalances[CurrencyTypes.CurrencyTypeGold];
        }
        
        // Send event for UI update
        OnVirtualCurrenciesUpdated?.Invoke(this, null);
    }

    /// <summary>
    /// Local adjustment only, with no server call. Currency types other than Gold and Gems change
    /// nothing but still raise the update event.
    /// </summary>
    public void AddVirtualCurrency(CurrencyType currencyType, int currencyAmount)
    {
        switch (currencyType)
        {
            case CurrencyType.Gold:
                DataStore.LocalPlayerData.Gold += currencyAmount;
                break;
            case CurrencyType.Gems:
                DataStore.LocalPlayerData.Gems += currencyAmount;
                break;
        }
        
        // Send event for UI update
        OnVirtualCurrenciesUpdated?.Invoke(this, null);
    }

    /// <summary>
    /// Sent at once rather than through updateUserData, so it bypasses the one-in-flight rule. The
    /// key has the "Current{ClubType}" form, and success is not handled.
    /// </summary>
    public void SaveCurrentClub(InventoryItem<GolfClub> selectedClub)
    {
        var key = $"Current{selectedClub.CatalogData.ClubType}";
        var request = new UpdateUserDataRequest()
        {
            Data = new Dictionary<string, string>()
            {
                {key, selectedClub.InstanceData.ItemInstanceId}
            },
            Permission = UserDataPermission.Private
        };

        PlayFabClientAPI.UpdateUserData(request,
            (updateResult) => { },
            (error) => { Debug.LogError($"Failed to save user club selection data: {error.GenerateErrorReport()}"); });
    }

    public void UpdateUserName(string userName)
    {
        // Only after the server accepts the name is it stored and Username marked, which can
        // complete loading and raise SendHasAllData.
        PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest{DisplayName = userName}, result =>
        {
            DisplayName = userName;
            
            EventManager.SendSaveUserName(userName);

            DataItemLoaded(DataLoadItem.Username);
        }, error => { Debug.LogError($"Failed to save user name: {error.GenerateErrorReport()}"); });
    }

    /// <summary>
    /// RequiredItems is shrunk in place as items load, and Callback runs once, when the list
    /// becomes empty.
    /// </summary>
    public class DataLoadedAction
    {
        public List<DataLoadItem> RequiredItems { get; set; }
        public Action Callback { get; set; }
    }

    public enum DataLoadItem
    {
        Catalog,
        Username,
        UserData,
        Inventory,
        PlayerProfile,
    }

    /// <summary>
    /// Removes loaded items from each action's list, runs every action whose list becomes empty,
    /// then drops those actions. For example, the inventory action goes from {Catalog, Inventory}
    /// to {Catalog} once Inventory is marked, and LoadInventory runs when Catalog follows.
    /// </summary>
    private void CheckLoadActions()
    {
        var itemsToRemove = new List<DataLoadedAction>();

        foreach (var action in dataLoadedActions)
        {
            // Loaded items are collected first and removed afterwards, since removing from
            // RequiredItems while enumerating it would throw.
            var alreadyLoaded = new List<DataLoadItem>();
            foreach (var dataItem in action.RequiredItems)
            {
                if (!waitForLoad.Contains(dataItem))
                {
                    alreadyLoaded.Add(dataItem);
                }
            }

            foreach (var loaded in alreadyLoaded)
            {
                action.RequiredItems.Remove(loaded);
            }

            if (action.RequiredItems.Count == 0)
            {
                action.Callback();
                itemsToRemove.Add(action);
            }
        }

        // Actions are removed after the loop, since removing from dataLoadedActions while
        // enumerating it would throw.
        foreach (var removeableAction in itemsToRemove)
        {
            dataLoadedActions.Remove(removeableAction);
        }
    }

    private void DataItemLoaded(DataLoadItem dataItem)
    {
        // Removing an item that is already gone does nothing, so marking an item twice is
        // harmless.
        waitForLoad.Remove(dataItem);

        CheckLoadActions();

        if (!sentAllDataLoaded
            && waitForLoad.Count == 0)
        {
            sentAllDataLoaded = true;
            EventManager.SendHasAllData();
        }
    }

    private void OnClubSelectionChanged(InventoryItem<GolfClub> club)
    {
        SaveCurrentClub(club);
    }

    /// <summary>
    /// Takes the club's price in the chosen currency, checks it against the local balance, then
    /// buys. On success each purchased item found in the club catalog is added to the inventory;
    /// local balances are not reduced here.
    /// </summary>
    public void PurchaseGolfClub(GolfClub club, CurrencyType currencyType)
    {
        var clubCost = club.CurrencyPrices.Where(cost => cost.Currency == currencyType).FirstOrDefault();

        if (clubCost == null)
        {
            Debug.LogErrorFormat("You can't buy a {0} with {1}", club.DisplayName, currencyType);
            return;
        }

        var currencyMap = new Dictionary<CurrencyType, int>
        {
            {CurrencyType.Gems, DataStore.LocalPlayerData.Gems},
            {CurrencyType.Gold, DataStore.LocalPlayerData.Gold}
        };

        // currencyMap holds only Gems and Gold, and clubCost.Currency equals currencyType, so any
        // other currency type would throw here.
        if (clubCost.Amount > currencyMap[clubCost.Currency])
        {
            Debug.LogErrorFormat("You need {0} {1} to buy a {2}, but you only have {3}",
                clubCost.Amount,
                currencyType,
                club.DisplayName,
                currencyMap[clubCost.Currency]);
            return;
        }

        var request = new PurchaseItemRequest
        {
            ItemId = club.ItemId,
            Price = clubCost.Amount,
            VirtualCurrency = currencyType.FromCurrencyType()
        };

        PlayFabClientAPI.PurchaseItem(request, purchaseResult =>
        {
            foreach (var purchasedItem in purchaseResult.Items)
            {
                if (DataStore.ClubCatalog.TryGetItemById(purchasedItem.ItemId, out GolfClub purchasedClub))
                {
                    AddGolfClubToInventory(purchasedClub, purchasedItem);
                }

                Debug.LogFormat("Successfully purchased {0} for {1} {2}", purchasedItem.DisplayName,
                    purchasedItem.UnitPrice, purchasedItem.UnitCurrency);
            }
        }, error =>
        {
            Debug.LogErrorFormat("Error purchasing {0}: {1}", club.DisplayName, error.GenerateErrorReport());
        });
    }

    /// <summary>
    /// Buys, then consumes each purchased instance consumeCount times. onSuccess or onFailure runs
    /// once per consume result, so a purchase that returns several items calls back several times.
    /// </summary>
    private void PurchaseAndConsumeItem(PurchaseItemRequest purchaseRequest, int consumeCount, Action onSuccess,
        Action onFailure)
    {
        PlayFabClientAPI.PurchaseItem(purchaseRequest,
            purchaseResult =>
            {
                foreach (var purchasedItem in purchaseResult.Items)
                {
                    PlayFabClientAPI.ConsumeItem(
                        new ConsumeItemRequest
                        {
                            ConsumeCount = consumeCount,
                            ItemInstanceId = purchasedItem.ItemInstanceId
                        },
                        consumeResult => { onSuccess(); },
                        error => { onFailure(); });
                }
            },
            error => { onFailure(); });
    }

    public void PurchaseGolfTour(Tour tour, Action onSuccess, Action onFailure)
    {
        // Only a gold price is accepted; without one the method returns and neither callback is
        // called.
        var tourCost = tour.CurrencyPrices.FirstOrDefault(cost => cost.Currency == CurrencyType.Gold);

        if (tourCost == null)
        {
            return;
        }

        var purchaseRequest = new PurchaseItemRequest
        {
            CatalogVersion = CurrentCatalogVersion,
            ItemId = tour.ItemId,
            Price = tourCost.Amount,
            VirtualCurrency = tourCost.Currency.FromCurrencyType()
        };
        // Consumed right after purchase, so the tour never stays in the inventory as an item.
        PurchaseAndConsumeItem(purchaseRequest, consumeCount: 1, onSuccess, onFailure);
    }

    /// <summary>
    /// chestNumber indexes the local chest list and is passed back to onSuccess. Gems are deducted
    /// locally only when the CloudScript result is the string "true"; any other result, and any
    /// error, calls nothing back.
    /// </summary>
    public void FinishUnlockChest(int gemCostValue, int chestNumber, Action<int> onSuccess)
    {
        var chestInstanceId = DataStore.LocalPlayerData.Inventory.Chests[chestNumber].InstanceData.ItemInstanceId;

        var request = new ExecuteCloudScriptRequest
        {
            FunctionName = "finishUnlockChest",
            FunctionParameter = new
            {
                chestInstanceId = chestInstanceId,
                gemCost = gemCostValue
            }
        };

        PlayFabClientAPI.ExecuteCloudScript(request,
            result =>
            {
                Debug.LogFormat("Successfully executed function {0}", result.FunctionName);

                // FunctionResult is cast to a JSON object and its "Result" field read as a string,
                // so a result of another shape throws here.
                var cloudResult = (string) ((PlayFab.Json.JsonObject) result.FunctionResult)["Result"];

                if (cloudResult == "true")
                {
                    DataStore.LocalPlayerData.Gems -= gemCostValue;

                    onSuccess(chestNumber);
                }
            },
            error => { Debug.LogFormat("Could not executed function: " + error.GenerateErrorReport()); });
    }

    /// <summary>
    /// Same flow as PurchaseGolfClub, but gold only; purchased chests found in the chest catalog
    /// are added to the inventory and balances are not reduced locally.
    /// </summary>
    public void PurchaseChest(Chest chest)
    {
        var chestCost = chest.CurrencyPrices.FirstOrDefault(cost => cost.Currency == CurrencyType.Gold);

        if (chestCost == null)
        {
            Debug.LogErrorFormat("You can't buy a {0} with {1}", chest.DisplayName, CurrencyType.Gold);
            return;
        }

        var currencyMap = new Dictionary<CurrencyType, int>
        {
            {CurrencyType.Gems, DataStore.LocalPlayerData.Gems},
            {CurrencyType.Gold, DataStore.LocalPlayerData.Gold}
        };

        if (chestCost.Amount > currencyMap[chestCost.Currency])
        {
            Debug.LogErrorFormat("You need {0} {1} to buy a {2}, but you only have {3}",
                chestCost.Amount,
                CurrencyType.Gold,
                chest.DisplayName,
                currencyMap[chestCost.Currency]);
            return;
        }

        var request = new PurchaseItemRequest
        {
            ItemId = chest.ItemId,
            Price = chestCost.Amount,
            VirtualCurrency = CurrencyType.Gold.FromCurrencyType()
        };

        PlayFabClientAPI.PurchaseItem(request, purchaseResult =>
        {
            foreach (var purchasedItem in purchaseResult.Items)
            {
                if (DataStore.ChestCatalog.TryGetItemById(purchasedItem.ItemId, out Chest purchasedChest))
                {
                    AddChestToInventory(purchasedChest, purchasedItem);
                }

                Debug.LogFormat("Successfully purchased {0} for {1} {2}", purchasedItem.DisplayName,
                    purchasedItem.UnitPrice, purchasedItem.UnitCurrency);
            }
        }, error => { Debug.LogErrorFormat("Error purchasing {0}: {1}", chest.DisplayName, error.GenerateErrorReport()); });
    }

    /// <summary>
    /// Refreshes playerItems and balances without marking any load item or rebuilding the
    /// inventory.
    /// </summary>
    public void UpdateVirtualCurrencyBalance()
    {
        PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(),
            userInventoryResult =>
            {
                playerItems = userInventoryResult.Inventory;
                
                SetVirtualCurrencyBalances(userInventoryResult.VirtualCurrency);
            },
            error => { Debug.Log($"Error getting user inventory: {error.GenerateErrorReport()}"); });
    }

    public static void OpenChest(ItemInstance chest, Action<List<ItemInstance>> onSuccess)
    {
        var itemsGranted = new List<ItemInstance>();

        // Granted items are copied into a new list for onSuccess; on error only a log is written
        // and onSuccess never runs.
        PlayFabClientAPI.UnlockContainerInstance(new UnlockContainerInstanceRequest
            {ContainerItemInstanceId = chest.ItemInstanceId}, result =>
        {
            Debug.LogFormat("Successfully opened {0}", chest.DisplayName);

            foreach (var itemGranted in result.GrantedItems)
            {
                itemsGranted.Add(itemGranted);
            }

            onSuccess(itemsGranted);
        }, error => { Debug.LogFormat("Error opening {0}: " + error.GenerateErrorReport(), chest.DisplayName); });
    }

    /// <summary>
    /// onSuccess receives the server time; onError gets no details.
    /// </summary>
    public static void GetServerTime(Action<DateTime> onSuccess, Action onError)
    {
        PlayFabClientAPI.GetTime(new GetTimeRequest(), result =>
        {
            Debug.LogFormat("Current server time is {0}", result.Time);
            onSuccess(result.Time);
        }, error => { onError(); });
    }

    /// <summary>
    /// The CloudScript result is only logged, so the caller is not told whether unlocking started.
    /// </summary>
    public void StartChestOpen(ItemInstance chest)
    {
        var request = new ExecuteCloudScriptRequest
        {
            FunctionName = "startUnlockChest",
            FunctionParameter = new
            {
                chestInstanceId = chest.ItemInstanceId
            }
        };

        PlayFabClientAPI.ExecuteCloudScript(request,
            result => { Debug.LogFormat("Successfully executed function {0}", result.FunctionName); },
            error => { Debug.LogFormat("Could not executed function: " + error.GenerateErrorReport()); });
    }

    /// <summary>
    /// Result only logged; the local chest list is not changed here.
    /// </summary>
    public void SetChestSlot(ItemInstance chest, int slot)
    {
        var request = new ExecuteCloudScriptRequest
        {
            FunctionName = "setChestSlot",
            FunctionParameter = new
            {
                chestInstanceId = chest.ItemInstanceId,
                chestSlot = slot
            }
        };

        PlayFabClientAPI.ExecuteCloudScript(request,
            result => { Debug.LogFormat("Successfully set chest to slot {0}", slot); },
            error => { Debug.LogFormat("Could not executed function: " + error.GenerateErrorReport()); });
    }

    public void GetExperience(Action<int> returnFunction)
    {
        var getExperienceReq = new GetPlayerStatisticsRequest
        {
            StatisticNames = new List<string>
            {
                ExperienceStatName
            }
        };

        PlayFabClientAPI.GetPlayerStatistics(getExperienceReq,
            result =>
            {
                // Returns the first statistic's value, or 0 when none is recorded or the request
                // fails, so returnFunction is always called.
                if (result.Statistics.Count > 0)
                    returnFunction(result.Statistics[0].Value);
                else
                    returnFunction(0);
            },
            error =>
            {
                Debug.LogError(error.GenerateErrorReport());
                returnFunction(0);
            });
    }

    public void ViewedClub(InventoryItem<GolfClub> club)
    {
        // Result only logged; no local state changes.
        var request = new ExecuteCloudScriptRequest
        {
            FunctionName = "setClubViewed",
            FunctionParameter = new
            {
                clubInstanceId = club.InstanceData.ItemInstanceId
            }
        };

        PlayFabClientAPI.ExecuteCloudScript(request,
            result => { Debug.LogFormat("Successfully executed function {0}", result.FunctionName); },
            error => { Debug.LogFormat("Could not executed function: " + error.GenerateErrorReport()); });
    }

    public void SetupClubView(InventoryItem<GolfClub> club)
    {
    }

    public void GetTitleNews(Action<List<TitleNewsItem>> success)
    {
        // The callback runs only on success; errors are only logged.
        PlayFabClientAPI.GetTitleNews(new GetTitleNewsRequest(), result => { success(result.News); },
            error => { Debug.LogError(error.GenerateErrorReport()); });
    }

    public void GetPlayerStatistics(Action<Dictionary<string, int>> returnStats)
    {
        var getAchivementReq = new GetPlayerStatisticsRequest
        {
            StatisticNames = new List<string>
            {
                ExperienceStatName,
                StrokeStatName,
                EnemyStatName,
                CoinsStatName,
                BallDistanceStatName,
                GamesPlayedStatName
            }
        };

        PlayFabClientAPI.GetPlayerStatistics(getAchivementReq,
            result =>
            {
                // Statistics the player has never recorded are absent from the dictionary, and on
                // error returnStats is never called.
                var stats = new Dictionary<string, int>();
                foreach (var stat in result.Statistics)
                {
                    stats.Add(stat.StatisticName, stat.Value);
                }

                returnStats(stats);
            },
            error => { Debug.LogError(error.GenerateErrorReport()); });
    }
}
