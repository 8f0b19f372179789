using System;
using System.Collections.Generic;
using NGCore.Data;
using Newtonsoft.Json;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;


/// <summary>
/// Functions to call in the cloud for all needed transactions
/// </summary>
public static class CloudScriptFunctions
{
    
    #region Serialized Classes
    
    /// <summary>
    /// Field names here must match the keys in the cloud script's JSON result. Newtonsoft ignores
    /// case when matching by default, so starCount and StarCount would both bind.
    /// </summary>
    [Serializable]
    public struct GetAdRewardResult
    {
        public int AdRewardsRemaining;
        public int GemCount;
    }
    
    [Serializable]
    public struct GiveStarsResult
    {
        public int starCount;
        public int starChestWaitTime;
        public bool newChest;
    }
    
    [Serializable]
    public struct UpdateKillChestResult
    {
        public int killCount;
        public int killChestWaitTime;
        public bool newChest;
    }

    [Serializable]
    public struct StartGameResult
    {
        public int resortID;
        public int holeID;
        public int windSpeed;
        public int windDir;
    }
    
    [Serializable]
    public struct StartDailyChallengeResult
    {
        public bool ok;
        
        public int windSpeed;
        public int windDir;
    }
    
    [Serializable]
    public struct GetDailyChallengeResult
    {
        public int ID;
        
        public long startTime;
        
        public long endTime;

        public static GetDailyChallengeResult CreateFromString(string data)
        {
            GetDailyChallengeResult output = JsonConvert.DeserializeObject<GetDailyChallengeResult>(data);
            return output;
        }
    }

    [Serializable]
    public struct EndGameResult
    {
        public bool HasWon;
        public int GoldWon;
    }
    
    [Serializable]
    public struct CheckPurchasesResult
    {
        public string CurrencyType;
        public int CurrencyAmount;
    }

    [Serializable]
    public struct CheckPurchasesResultArrayWrapper
    {
        public CheckPurchasesResult[] Results;
    }

    [Serializable]
    public struct GemSpendResetChestTimerResult
    {
        public int GemCost;
    }
    #endregion
    
    #region Script names
    /// <summary>
    /// Each value must equal a handler name in the cloud script. A mismatch fails the call and
    /// reaches the error callback.
    /// </summary>
    const string GiveStarsFunctionName = "giveStars";
    const string StartGameFunctionName = "startGameInResort"; 
    const string GetDailyChallengeFunctionName = "getDailyChallenge";
    const string EndGameFunctionName = "endGame";
    const string UpdateKillChestFunctionName = "updateKillChest";
    const string StartDailyChallengeFunctionName = "startDailyChallenge";
    const string PurchaseClubUnlock = "unlockClub"; 
    const string PurchaseWeaponUnlock = "unlockWeapon"; 
    const string CheckPurchases = "checkPurchases";
    const string PurchaseSkinUnlock = "unlockSkin";
    const string GetAdRewardScriptName = "getAdReward";
    const string PurchaseItemUpgrade = "upgradeItem";
    const string InitialiseItemLevel = "initItemLevel";
    const string GemSpendResetChestTimerScriptName = "gemSpendResetChestTimer";
    const string UseDoubleGoldScriptName = "useDoubleGold";
    #endregion

    public static void GiveStars(int starCount, Action<GiveStarsResult> onSuccess, Action onFailure)
    {
        // Anonymous object property names become the JSON keys the script reads. Renaming the
        // starCount parameter therefore renames the key sent.
        var request = new ExecuteCloudScriptRequest()
        {
            FunctionName = GiveStarsFunctionName,
            FunctionParameter = new
            {
                starCount
            },
            GeneratePlayStreamEvent = true
        };
        PlayFabClientAPI.ExecuteCloudScript(request, result =>
        {
            // Keys absent from the result leave that field at its default, 0 or false.
            var serverResult = JsonConvert.DeserializeObject<GiveStarsResult>(result.FunctionResult.ToString());
            onSuccess?.Invoke(serverResult);
        }, error =>
        {
            Debug.LogError("Failed to award stars: " + error.GenerateErrorReport());
            onFailure?.Invoke();
        }); 
    }
    
    public static void UpdateKillChest(int killCount, Action<UpdateKillChestResult> onSuccess, Action onFailure)
    {
        var request = new ExecuteCloudScriptRequest()
        {
            FunctionName = UpdateKillChestFunctionName,
            FunctionParameter = new
            {
                killCount
            },
            GeneratePlayStreamEvent = true
        };
        PlayFabClientAPI.ExecuteCloudScript(request, result =>
        {
            var serverResult = JsonConvert.DeserializeObject<UpdateKillChestResult>(result.FunctionResult.ToString());
            onSuccess?.Invoke(serverResult);
        }, error =>
        {
            Debug.LogError("Failed to award kills: " + error.GenerateErrorReport());
            onFailure?.Invoke();
        }); 
    }
    
    public static void StartGame(int resortID, Action<StartGameResult> onSuccess, Action onFailure)
    {
        var request = new ExecuteCloudScriptRequest()
        {
            FunctionName = StartGameFunctionName,
            FunctionParameter = new
            {
                resortID
            },
            GeneratePlayStreamEvent = true
        };
        PlayFabClientAPI.ExecuteCloudScript(request,result =>
        {
            var serverResult = JsonConvert.DeserializeObject<StartGameResult>(result.FunctionResult.ToString());
            onSuccess?.Invoke(serverResult);
        },
            error =>
            {
                Debug.Log("StartGame Error: " + error.GenerateErrorReport());
                onFailure?.Invoke();
            });
    }
    
    public static void StartDailyChallenge(Action<StartDailyChallengeResult> onSuccess, Action onFailure)
    {
        var request = new ExecuteCloudScriptRequest()
        {
            FunctionName = StartDailyChallengeFunctionName,
            FunctionParameter = null,
            GeneratePlayStreamEvent = true
        };
        PlayFabClientAPI.ExecuteCloudScript(request,result =>
        {
            var serverResult = JsonConvert.DeserializeObject<StartDailyChallengeResult>(result.FunctionResult.ToString());
            // A call that reaches the server still counts as a failure when ok is false. A missing
            // ok deserializes to false as well.
            if (serverResult.ok)
            {
                onSuccess?.Invoke(serverResult);
            }
            else
            {
                Debug.LogError("Failed to start daily challenge");
                onFailure?.Invoke();
            }
        },
            error =>
            {
                Debug.LogError("StartGame Error: " + error.GenerateErrorReport());
                onFailure?.Invoke();
            });
    }

    public static void EndGame(GameStatsController stats, Action<EndGameResult> onSuccess, Action onFailure)
    {
        MainController.CourseInformation courseInfo = MainController.CourseInfo;
        // dailyChallengeServerId is -1 outside a daily challenge attempt, and DailyChallenge.ID is
        // only read during one.
        var request = new ExecuteCloudScriptRequest
        {
            FunctionName = EndGameFunctionName,
            FunctionParameter = new
            {
                resort = courseInfo.resortID,
                hole = courseInfo.holeID,
                score = stats.TotalScore,
                strokes = stats.Strokes,
                enemies = stats.NinjasKilled,
                coins = stats.CoinsCollected,
                distance = stats.BallDistanceTraveled,
                dailyChallenge = MainController.IsDailyChallengeAttempt,
                dailyChallengeServerId = MainController.IsDailyChallengeAttempt ? DataStore.LocalPlayerData.DailyChallenge.ID : -1,
            },
            GeneratePlayStreamEvent = true
        };


        PlayFabClientAPI.ExecuteCloudScript(request, result =>
        {
            // The result is read key by key instead of deserialized. A missing gold key yields 0
            // and a missing hasWon yields false.
            var res = (PlayFab.Json.JsonObject) result.FunctionResult;
            
            int goldWon = 0;
            object value;
            if (res.TryGetValue("gold", out value))
            {
                goldWon = Convert.ToInt32(value);
            }
        
            bool hasWon = false;
            if (res.TryGetValue("hasWon", out value))
            {
                hasWon = Convert.ToBoolean(value);
            }

            EndGameResult parsedEndGameResult = new EndGameResult {HasWon = hasWon, GoldWon = goldWon};
        
            onSuccess?.Invoke(parsedEndGameResult);
        }, error =>
        {
            Debug.LogError(error.GenerateErrorReport());
            onFailure?.Invoke();
        });
    }
    
    /// <summary>
    /// Local inventory and shards change only after the server returns a real instance id. A failed
    /// or refused call leaves local state as it was.
    /// </summary>
    public static void UnlockClubWithShards(Shard shard, Action onSuccess, Action onFailure)
    {
        var clubID = shard.ShardItemID;
        var shardID = shard.ItemId;

        var request = new ExecuteCloudScriptRequest()
        {
            FunctionName = PurchaseClubUnlock,
            FunctionParameter = new
            {
                clubID,
                shardID
            }
        };
        
        PlayFabClientAPI.ExecuteCloudScript(request, result =>
        {
            if (DataStore.ClubCatalog.TryGetItemById(clubID, out var club))
            {
                object instanceId;
                if (((PlayFab.Json.JsonObject)result.FunctionResult).TryGetValue("clubInstance", out instanceId))
                {
                    // "-1" means the server granted no instance, so nothing is added or removed
                    // locally.
                    if((string)instanceId != "-1")
                    {
                        ItemInstance clubInstance = new ItemInstance();
                        clubInstance.ItemInstanceId = (string)instanceId;
                        clubInstance.ItemId = clubID;
                        // New clubs start at Level "1". UpgradeItem reads this key to price the
                        // next level.
                        clubInstance.CustomData ??= new Dictionary<string, string>();
                        clubInstance.CustomData.Add("Level", "1");
                        
                        InventoryItem<GolfClub> newItem = new InventoryItem<GolfClub>(club, clubInstance);
                        DataStore.LocalPlayerData.Inventory.Clubs.Add(newItem);
                        // Local shard removal mirrors the server-side spend and uses the first
                        // upgrade tier's shard count.
                        DataStore.LocalPlayerData.Inventory.RemoveShards(club, DataStore.UpgradeData.Upgrades[0].Shards);
                        
                        Debug.Log($"Successfully unlocked club: {clubID}");
                        onSuccess?.Invoke();    
                    }
                    else
                    {
                        Debug.LogError("No instance returned");
                        onFailure.Invoke();
                    }
                }
                else
                {
                    Debug.LogError("No instance returned");
                    onFailure.Invoke();
                }
            }
            else
            {
                Debug.LogError($"Club with ID: {clubID} not found.");
                onFailure?.Invoke();
            }
        }, error =>
        {
            Debug.LogError(error.GenerateErrorReport());
            onFailure?.Invoke();
        });
    }

    /// <summary>
    /// Applies the upgrade locally only after the server call succeeds. The steps are: bump the
    /// item's Level, deduct shard uses, then deduct gold.
    /// </summary>
    public static void UpgradeItem(Shard shard, ShardTypes type, Action onSuccess, Action onFailure)
    {
        var itemId = shard.ShardItemID;
        var shardId = shard.ItemId;

        var request = new ExecuteCloudScriptRequest()
        {
            FunctionName = PurchaseItemUpgrade,
            FunctionParameter = new
            {
                itemId,
                shardId
            }
        };

        PlayFabClientAPI.ExecuteCloudScript(request, result =>
        {
            // This stays -1 when no item of the given type has itemId, and -1 is then what
            // UpgradePrice receives.
            int level = -1;
            
            switch (type)
            {
                case ShardTypes.GolfClub:
                    foreach (var club in DataStore.LocalPlayerData.Inventory.Clubs)
                    {
                        if (club.CatalogData.ItemId == itemId)
                        {
                            // A missing Level key counts as level 1. Example: "3" is stored back
                            // as "4", while the price below is still computed from 3.
                            if (club.InstanceData.CustomData.TryGetValue("Level", out string levelStr))
                            {
                                level = Convert.ToInt32(levelStr);
                            }
                            else
                            {
                                level = 1;
                            }

                            int newLevel = level + 1;
                            club.InstanceData.CustomData[$"Level"] = newLevel.ToString();
                            break;
                        }
                    }
                    break;
                case ShardTypes.Weapon:
                    foreach (var weapon in DataStore.LocalPlayerData.Inventory.Weapons)
                    {
                        if (weapon.CatalogData.ItemId == itemId)
                        {
                            // Weapons without CustomData are seeded with Level "1", so the read
                            // below yields 1 and "2" is stored.
                            if (weapon.InstanceData.CustomData == null)
                            {
                                weapon.InstanceData.CustomData = new Dictionary<string, string>()
                                {
                                    { "Level", "1" }
                                };
                            }
                            
                            if (weapon.InstanceData.CustomData.TryGetValue("Level", out string levelStr))
                            {
                                level = Convert.ToInt32(levelStr);
                            }
                            else
                            {
                                level = 1;
                            }

                            int newLevel = level + 1;
                            weapon.InstanceData.CustomData[$"Level"] = newLevel.ToString();
                            break;
                        }
                    }
                    break;
                case ShardTypes.Skin:
                    foreach (var skin in DataStore.LocalPlayerData.Inventory.Skins)
                    {
                        if (skin.CatalogData.ItemId == itemId)
                        {
                            skin.InstanceData.CustomData ??= new Dictionary<string, string>();
                            if (skin.InstanceData.CustomData.TryGetValue("Level", out string levelStr))
                            {
                                level = Convert.ToInt32(levelStr);
                            }
                            else
                            {
                                level = 1;
                            }

                            int newLevel = level + 1;
                            skin.InstanceData.CustomData[$"Level"] = newLevel.ToString();
                            break;
                        }
                    }
                    break;
            }
            
            // level holds the pre-upgrade value here, which is why the log below prints level + 1.
            LevelInfo.UpgradePrice(level, out var tradeNumerator, out var goldCost);
            foreach (var heldShard in DataStore.LocalPlayerData.Inventory.Shards)
            {
                if (heldShard.CatalogData.ItemId == shardId)
                {
                    // Only the first shard stack whose ItemId equals shardId is reduced.
                    heldShard.InstanceData.RemainingUses = heldShard.InstanceData.RemainingUses - tradeNumerator;
                    break;
                }
            }

            DataStore.LocalPlayerData.Gold -= goldCost;
            
            Debug.Log($"Successfully upgraded item: {itemId} to level {level + 1}");
            onSuccess?.Invoke();
        }, error =>
        {
            Debug.LogError(error.GenerateErrorReport());
            onFailure?.Invoke();
        });

    }

    /// <summary>
    /// Follows the same flow as the club unlock, but against the weapon catalog and the
    /// "weaponInstance" key.
    /// </summary>
    public static void UnlockWeaponWithShards(Shard shard, Action onSuccess, Action onFailure)
    {
        var weaponId = shard.ShardItemID;
        var shardId = shard.ItemId;

        var request = new ExecuteCloudScriptRequest()
        {
            FunctionName = PurchaseWeaponUnlock,
            FunctionParameter = new
            {
                weaponId,
                shardId
            }
        };
        
        PlayFabClientAPI.ExecuteCloudScript(request, result =>
        {
            if (DataStore.WeaponCatalog.TryGetItemById(weaponId, out var weapon))
            {
                object instanceId;
                if (((PlayFab.Json.JsonObject)result.FunctionResult).TryGetValue("weaponInstance", out instanceId))
                {
                    if((string)instanceId != "-1")
                    {
                        ItemInstance weaponInstance = new ItemInstance();
                        weaponInstance.ItemInstanceId = (string)instanceId;
                        weaponInstance.ItemId = weaponId;
                        weaponInstance.CustomData ??= new Dictionary<string, string>();
                        weaponInstance.CustomData.Add("Level", "1");
                        
                        InventoryItem<Weapon> newItem = new InventoryItem<Weapon>(weapon, weaponInstance);
                        DataStore.LocalPlayerData.Inventory.Weapons.Add(newItem);
                        DataStore.LocalPlayerData.Inventory.RemoveShards(weapon, DataStore.UpgradeData.Upgrades[0].Shards);
                            
                        Debug.Log($"Successfully unlocked weapon: {weaponId}");
                        onSuccess?.Invoke();
                    }
                    else
                    {
                        Debug.LogError("No instance returned");
                        onFailure.Invoke();
                    }
                }
                else
                {
                    Debug.LogError("No instance returned");
                    onFailure.Invoke();
                }

            }
            else
            {
                Debug.LogError($"Weapon with ID: {weaponId} not found.");
                onFailure?.Invoke();
            }
        }, error =>
        {
            Debug.LogError(error.GenerateErrorReport());
            onFailure?.Invoke();
        }); 
    }
    
    /// <summary>
    /// Unlike clubs and weapons, new skins get no Level custom data, and a fixed 20 shards are
    /// removed locally.
    /// </summary>
    public static void UnlockSkinWithShards(Shard shard, Action onSuccess, Action onFailure)
    {
        var skinId = shard.ShardItemID;
        var shardId = shard.ItemId;

        var request = new ExecuteCloudScriptRequest()
        {
            FunctionName = PurchaseSkinUnlock,
            FunctionParameter = new
            {
                skinId,
                shardId
            }
        };
        
        PlayFabClientAPI.ExecuteCloudScript(request, result =>
        {
            if (DataStore.SkinCatalog.TryGetItemById(skinId, out var skin))
            {
                object instanceId;
                if (((PlayFab.Json.JsonObject)result.FunctionResult).TryGetValue("skinInstance", out instanceId))
                {
                    if((string)instanceId != "-1")
                    {
                        ItemInstance skinInstance = new ItemInstance();
                        skinInstance.ItemInstanceId = (string)instanceId;
                        skinInstance.ItemId = skinId;
                        InventoryItem<NinjaSkin> newItem = new InventoryItem<NinjaSkin>(skin, skinInstance);
                        DataStore.LocalPlayerData.Inventory.Skins.Add(newItem);
                        DataStore.LocalPlayerData.Inventory.RemoveShards(skin, 20);
                            
                        Debug.Log($"Successfully unlocked skin: {skinId}");
                        onSuccess?.Invoke();
                    }
                    else
                    {
                        Debug.LogError("No instance returned");
                        onFailure.Invoke();
                    }
                }
                else
                {
                    Debug.LogError("No instance returned");
                    onFailure.Invoke();
                }

            }
            else
            {
                Debug.LogError($"Skin with ID: {skinId} not found.");
                onFailure?.Invoke();
            }
        }, error =>
        {
            Debug.LogError(error.GenerateErrorReport());
            onFailure?.Invoke();
        }); 
    }
    
    /// <summary>
    /// Fire and forget: the outcome is only logged, and no caller learns whether the level was set.
    /// </summary>
    public static void InitItemLevel(ItemInstance item)
    {
        var request = new ExecuteCloudScriptRequest()
        {
            FunctionName = InitialiseItemLevel,
            FunctionParameter = new
            {
                itemInstanceId = item.ItemInstanceId
            }
        };

        PlayFabClientAPI.ExecuteCloudScript(request, result =>
        {
            Debug.Log($"Successfully set custom data of {item.ItemId}");
        }, error =>
        {
            Debug.LogError("Did not set custom data");
        });
    }

    /// <summary>
    /// Result keys must match the struct field names exactly, because JsonUtility is
    /// case-sensitive.
    /// </summary>
    public static void CheckStorePurchases(Action<CheckPurchasesResult[]> onSuccess, Action onFailure)
    {
        var request = new ExecuteCloudScriptRequest()
        {
            FunctionName = CheckPurchases,
            FunctionParameter = new
            {
                isEditor = true
            },
            GeneratePlayStreamEvent = true
        };
        PlayFabClientAPI.ExecuteCloudScript(request, result =>
        {
            Debug.Log($"Completed {nameof(CheckStorePurchases)}");

            // JsonUtility cannot read a top-level array, so the array arrives wrapped under
            // "Results".
            var serverResult = JsonUtility.FromJson<CheckPurchasesResultArrayWrapper>(result.FunctionResult.ToString());

            onSuccess.Invoke(serverResult.Results);
        }, error =>
        {
            Debug.LogError($"{nameof(CheckStorePurchases)} Error: " + error.GenerateErrorReport());
            onFailure.Invoke();
        });
    }
    
    /// <summary>
    /// The parameter key sent is "Credits", capitalised, not the local name.
    /// </summary>
    public static void GetAdReward(int credits, Action<GetAdRewardResult> onSuccess, Action onFailure)
    {
        var request = new ExecuteCloudScriptRequest()
        {
            FunctionName = GetAdRewardScriptName,
            FunctionParameter = new
            {
                Credits = credits
            },
            GeneratePlayStreamEvent = true
        };
        
        PlayFabClientAPI.ExecuteCloudScript(request, result =>
        {
            Debug.Log($"Completed {nameof(GetAdReward)}");

            var serverResult = JsonConvert.DeserializeObject<GetAdRewardResult>(result.FunctionResult.ToString());

            onSuccess.Invoke(serverResult);
        }, error =>
        {
            Debug.LogError($"{nameof(GetAdReward)} Error: " + error.GenerateErrorReport());
            onFailure.Invoke();
        });
    }

    /// <summary>
    /// Any chest type other than STAR or ENEMY calls onFailure synchronously, before any request is
    /// made.
    /// </summary>
    public static void GemSpendResetChestTimer(MainController.ChestType chestType, int expectedGemCost, Action<GemSpendResetChestTimerResult> onSuccess, Action onFailure)
    {
        string chestTypeRequestKey;
        switch (chestType)
        {
            case MainController.ChestType.STAR:
                chestTypeRequestKey = "star";
                break;
            case MainController.ChestType.ENEMY:
                chestTypeRequestKey = "enemy";
                break;
            default:
                onFailure();
                return;
        }

        var request = new ExecuteCloudScriptRequest()
        {
            FunctionName = GemSpendResetChestTimerScriptName,
            FunctionParameter = new
            {
                expectedGemCost,
                chestType = chestTypeRequestKey,
            },
            GeneratePlayStreamEvent = true
        };
        
        PlayFabClientAPI.ExecuteCloudScript(request, result =>
        {
            var res = (PlayFab.Json.JsonObject)result.FunctionResult;

            int gemCost = 0;
            if (res.TryGetValue("GemCost", out var gemCostValue))
            {
                gemCost = Convert.ToInt32(gemCostValue);
            }

            // A missing OK key counts as success, and a missing GemCost counts as 0.
            bool ok = true;
            if (res.TryGetValue("OK", out var okValue))
            {
                ok = Convert.ToBoolean(okValue);
            }

            // Something went wrong
            if (!ok)
            {
                // The failure here is not logged, unlike the transport error path.
                onFailure();
                return;
            }
            
            GemSpendResetChestTimerResult parsedResult = new GemSpendResetChestTimerResult {GemCost = gemCost};

            onSuccess?.Invoke(parsedResult);
        }, error =>
        {
            Debug.LogError(error.GenerateErrorReport());
            onFailure?.Invoke();
        });
    }

    // Note this does not have a success/failure callback, since it's mostly cosmetic.
    public static void UseDoubleGold()
    {
        var request = new ExecuteCloudScriptRequest()
        {
            FunctionName = UseDoubleGoldScriptName,
            FunctionParameter = null,
            GeneratePlayStreamEvent = true
        };
        
        PlayFabClientAPI.ExecuteCloudScript(request, result =>
        {
            Debug.Log("Double gold consumed");
        }, error =>
        {
            Debug.LogError(error.GenerateErrorReport());
        });
    }
}
