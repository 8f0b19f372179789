// Stand-in for the PlayFab client SDK: each call is carried out at once, in the same process, by the title's backend (Backend.cs),
// and answered on the next frame, as the SDK answers a web request.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    public enum PlayFabErrorCode
    {
        InvalidParams, AccountNotFound, NotAuthenticated, ItemNotFound, ItemIsNotContainer, WrongPrice,
        WrongVirtualCurrency, InsufficientFunds, NoRemainingUses, CloudScriptNotFound
    }

    public class PlayFabError
    {
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public string GenerateErrorReport() => $"{Error}: {ErrorMessage}";
    }

    public static class PlayFabSettings
    {
        public static string DeviceUniqueIdentifier { get; set; } = Environment.GetEnvironmentVariable("NINJAGOLF_DEVICE") ?? "device-1";
    }

    public static class PlayFabClientAPI
    {
        // Runs one call: reads the request, changes the accounts (saved when changed), then answers through one callback.
        static void Run<T>(Action<T> resultCallback, Action<PlayFabError> errorCallback, Func<Account, T> call, bool changes = false, bool login = true)
        {
            T result;
            try
            {
                Backend.Sync();
                if (login && Backend.Player == null)
                    throw new PlayFabException(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
                result = call(Backend.Player);
                if (changes)
                    Backend.Save();
            }
            catch (PlayFabException e)
            {
                Answer(errorCallback, new PlayFabError { Error = e.Code, ErrorMessage = e.Message });
                return;
            }
            Answer(resultCallback, result);
        }

        // As in Unity, an exception thrown by a callback is logged, not passed to the caller.
        static void Answer<T>(Action<T> callback, T value)
        {
            Host.NextFrame(() =>
            {
                try
                {
                    callback?.Invoke(value);
                }
                catch (Exception e)
                {
                    Debug.LogError("Exception in a PlayFab callback: " + e);
                }
            });
        }

        internal static T Copy<T>(T value) => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value));

        static Dictionary<string, UserDataRecord> Records(Dictionary<string, string> data, List<string> keys) =>
            data.Where(p => keys == null || keys.Contains(p.Key)).ToDictionary(p => p.Key, p => new UserDataRecord { Value = p.Value });

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Run(resultCallback, errorCallback, _ =>
            {
                var player = Backend.Login(request.AndroidDeviceId, request.CreateAccount == true, out var created);
                var info = request.InfoRequestParameters ?? new GetPlayerCombinedInfoRequestParams();
                return new LoginResult
                {
                    PlayFabId = player.PlayFabId,
                    SessionTicket = player.PlayFabId + "-" + DateTime.UtcNow.Ticks.ToString("X"),
                    NewlyCreated = created,
                    InfoResultPayload = new GetPlayerCombinedInfoResultPayload
                    {
                        UserInventory = info.GetUserInventory ? Copy(player.Inventory) : null,
                        UserVirtualCurrency = info.GetUserVirtualCurrency ? Copy(player.VirtualCurrency) : null,
                        UserData = info.GetUserData ? Records(player.Data, null) : null,
                        UserReadOnlyData = info.GetUserReadOnlyData ? Records(player.ReadOnlyData, null) : null,
                        TitleData = info.GetTitleData ? Backend.TitleData() : null,
                        PlayerProfile = info.GetPlayerProfile ? new PlayerProfileModel { DisplayName = player.DisplayName } : null
                    }
                };
            }, true, false);
        }

        public static void GetTime(GetTimeRequest request, Action<GetTimeResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Run(resultCallback, errorCallback, _ => new GetTimeResult { Time = DateTime.UtcNow }, login: false);
        }

        public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Run(resultCallback, errorCallback, _ =>
            {
                var version = Backend.Title.CatalogVersion;
                if (request.CatalogVersion != null && request.CatalogVersion != version)
                    throw new PlayFabException(PlayFabErrorCode.InvalidParams, "Unknown catalog version " + request.CatalogVersion);
                return new GetCatalogItemsResult
                {
                    Catalog = Backend.Title.Catalog.Select(e => new CatalogItem
                    {
                        CatalogVersion = version, ItemId = e.ItemId, ItemClass = e.ItemClass, DisplayName = e.DisplayName,
                        Description = e.Description, CustomData = e.CustomData?.ToString(Formatting.None),
                        VirtualCurrencyPrices = new Dictionary<string, uint>(e.VirtualCurrencyPrices)
                    }).ToList()
                };
            });
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Run(resultCallback, errorCallback, player =>
            {
                foreach (var pair in request.Data ?? new Dictionary<string, string>())
                {
                    if (pair.Value == null)
                        player.Data.Remove(pair.Key);
                    else
                        player.Data[pair.Key] = pair.Value;
                }
                return new UpdateUserDataResult();
            }, true);
        }

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Run(resultCallback, errorCallback, player => new GetUserDataResult { Data = Records(player.Data, request.Keys) });
        }

        public static void GetUserReadOnlyData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Run(resultCallback, errorCallback, player => new GetUserDataResult { Data = Records(player.ReadOnlyData, request.Keys) });
        }

        public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Run(resultCallback, errorCallback, player => new GetUserInventoryResult { Inventory = Copy(player.Inventory), VirtualCurrency = Copy(player.VirtualCurrency) });
        }

        public static void GetPlayerProfile(GetPlayerProfileRequest request, Action<GetPlayerProfileResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Run(resultCallback, errorCallback, player => new GetPlayerProfileResult { PlayerProfile = new PlayerProfileModel { DisplayName = player.DisplayName } });
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Run(resultCallback, errorCallback, player =>
            {
                var name = request.DisplayName ?? "";
                if (name.Length < 3 || name.Length > 25)
                    throw new PlayFabException(PlayFabErrorCode.InvalidParams, "DisplayName must be 3 to 25 characters");
                player.DisplayName = name;
                return new UpdateUserTitleDisplayNameResult { DisplayName = name };
            }, true);
        }

        public static void PurchaseItem(PurchaseItemRequest request, Action<PurchaseItemResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Run(resultCallback, errorCallback, player =>
            {
                if (request.CatalogVersion != null && request.CatalogVersion != Backend.Title.CatalogVersion)
                    throw new PlayFabException(PlayFabErrorCode.ItemNotFound, "Unknown catalog version " + request.CatalogVersion);
                var item = Backend.Item(request.ItemId);
                var currency = request.VirtualCurrency ?? "";
                if (currency == "RM" || !item.VirtualCurrencyPrices.TryGetValue(currency, out var price))
                    throw new PlayFabException(PlayFabErrorCode.WrongVirtualCurrency, $"{item.ItemId} can't be bought with '{currency}'");
                if (request.Price != price)
                    throw new PlayFabException(PlayFabErrorCode.WrongPrice, $"{item.ItemId} costs {price} {currency}, not {request.Price}");
                Backend.Pay(player, currency, (int)price);
                var bought = Backend.Grant(player, item.ItemId);
                bought.UnitPrice = price;
                bought.UnitCurrency = currency;
                return new PurchaseItemResult { Items = new List<ItemInstance> { Copy(bought) } };
            }, true);
        }

        public static void ConsumeItem(ConsumeItemRequest request, Action<ConsumeItemResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Run(resultCallback, errorCallback, player =>
            {
                var item = Backend.Instance(player, request.ItemInstanceId);
                if (request.ConsumeCount <= 0)
                    throw new PlayFabException(PlayFabErrorCode.InvalidParams, "ConsumeCount must be positive");
                Backend.Take(player, item, request.ConsumeCount);
                return new ConsumeItemResult { ItemInstanceId = item.ItemInstanceId, RemainingUses = item.RemainingUses ?? 0 };
            }, true);
        }

        public static void UnlockContainerInstance(UnlockContainerInstanceRequest request, Action<UnlockContainerItemResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Run(resultCallback, errorCallback, player => new UnlockContainerItemResult { GrantedItems = Copy(Backend.Unlock(player, request.ContainerItemInstanceId)) }, true);
        }

        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Run(resultCallback, errorCallback, player => new ExecuteCloudScriptResult
            {
                FunctionName = request.FunctionName,
                FunctionResult = CloudScript.Run(player, request.FunctionName,
                    request.FunctionParameter == null ? new JObject() : JObject.FromObject(request.FunctionParameter))
            }, true);
        }

        public static void GetPlayerStatistics(GetPlayerStatisticsRequest request, Action<GetPlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Run(resultCallback, errorCallback, player => new GetPlayerStatisticsResult
            {
                Statistics = (request.StatisticNames ?? player.Statistics.Keys.ToList())
                    .Select(name => new StatisticValue { StatisticName = name, Value = player.Statistics.GetValueOrDefault(name) }).ToList()
            });
        }

        public static void GetTitleNews(GetTitleNewsRequest request, Action<GetTitleNewsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Run(resultCallback, errorCallback, _ => new GetTitleNewsResult { News = Copy(Backend.Title.News) });
        }

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Run(resultCallback, errorCallback, _ => new GetLeaderboardResult
            {
                Leaderboard = Backend.Leaderboard(request.StatisticName, false).Take(request.MaxResultsCount ?? 10).ToList()
            });
        }

        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Run(resultCallback, errorCallback, player =>
            {
                var board = Backend.Leaderboard(request.StatisticName, true);
                int count = request.MaxResultsCount ?? 10, at = board.FindIndex(e => e.PlayFabId == player.PlayFabId);
                int start = Math.Max(0, Math.Min(at - count / 2, board.Count - count));
                return new GetLeaderboardAroundPlayerResult { Leaderboard = board.Skip(start).Take(count).ToList() };
            });
        }

        // The game server's address comes from NINJAGOLF_SERVER ("host" or "host:port"), this machine's port 7777 by default.
        public static void Matchmake(MatchmakeRequest request, Action<MatchmakeResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Run(resultCallback, errorCallback, player =>
            {
                var address = (Environment.GetEnvironmentVariable("NINJAGOLF_SERVER") ?? "127.0.0.1").Split(':');
                return new MatchmakeResult
                {
                    Status = MatchmakeStatus.Complete,
                    ServerIPV4Address = address[0],
                    ServerPort = address.Length > 1 ? int.Parse(address[1]) : 7777,
                    LobbyID = request.GameMode + "-lobby",
                    Ticket = player.PlayFabId + "-ticket"
                };
            });
        }
    }
}
