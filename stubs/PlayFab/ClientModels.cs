// Stand-in for PlayFab's client models (PlayFab.ClientModels, PlayFab.Json): only what the game's scripts use.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PlayFab.Json
{
    // What ExecuteCloudScript hands back as FunctionResult; ToString() gives its JSON.
    public class JsonObject : Dictionary<string, object>
    {
        public override string ToString() => JsonConvert.SerializeObject(this);
    }
}

namespace PlayFab.ClientModels
{
    public enum UserDataPermission { Private, Public }
    public enum MatchmakeStatus { Complete }
    public enum Region { USEast }

    public class EntityKey { }

    public class ItemInstance
    {
        public string ItemId, ItemInstanceId, ItemClass, DisplayName, UnitCurrency;
        public uint UnitPrice;
        public int? RemainingUses;
        public Dictionary<string, string> CustomData;
        public List<string> BundleContents;
    }

    public class CatalogItem
    {
        public string CatalogVersion, CustomData, Description, DisplayName, ItemClass, ItemId;
        public Dictionary<string, uint> RealCurrencyPrices, VirtualCurrencyPrices;
        public List<string> Tags;
    }

    public class UserDataRecord { public string Value; }
    public class StatisticValue { public string StatisticName; public int Value; }
    public class PlayerLeaderboardEntry { public string PlayFabId, DisplayName; public int Position, StatValue; }
    public class PlayerProfileModel { public string DisplayName; }
    public class TitleNewsItem { public string Title, Body; public DateTime Timestamp; }

    public class GetPlayerCombinedInfoRequestParams
    {
        public bool GetTitleData, GetUserInventory, GetUserVirtualCurrency, GetPlayerProfile, GetUserData, GetUserReadOnlyData;
    }

    public class GetPlayerCombinedInfoResultPayload
    {
        public List<ItemInstance> UserInventory;
        public Dictionary<string, UserDataRecord> UserData, UserReadOnlyData;
        public Dictionary<string, string> TitleData;
        public Dictionary<string, int> UserVirtualCurrency;
        public PlayerProfileModel PlayerProfile;
    }

    public class LoginWithAndroidDeviceIDRequest
    {
        public string AndroidDeviceId, AndroidDevice, OS;
        public bool? CreateAccount;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }
    public class LoginResult { public string PlayFabId, SessionTicket; public bool NewlyCreated; public GetPlayerCombinedInfoResultPayload InfoResultPayload; }

    public class GetTimeRequest { }
    public class GetTimeResult { public DateTime Time; }
    public class GetCatalogItemsRequest { public string CatalogVersion; }
    public class GetCatalogItemsResult { public List<CatalogItem> Catalog; }
    public class UpdateUserDataRequest { public Dictionary<string, string> Data; public UserDataPermission? Permission; }
    public class UpdateUserDataResult { }
    public class GetUserDataRequest { public List<string> Keys; }
    public class GetUserDataResult { public Dictionary<string, UserDataRecord> Data; }
    public class GetUserInventoryRequest { }
    public class GetUserInventoryResult { public List<ItemInstance> Inventory; public Dictionary<string, int> VirtualCurrency; }
    public class GetPlayerProfileRequest { }
    public class GetPlayerProfileResult { public PlayerProfileModel PlayerProfile; }
    public class UpdateUserTitleDisplayNameRequest { public string DisplayName; }
    public class UpdateUserTitleDisplayNameResult { public string DisplayName; }
    public class PurchaseItemRequest { public string ItemId, VirtualCurrency, CatalogVersion; public int Price; }
    public class PurchaseItemResult { public List<ItemInstance> Items; }
    public class ConsumeItemRequest { public string ItemInstanceId; public int ConsumeCount; }
    public class ConsumeItemResult { public string ItemInstanceId; public int RemainingUses; }
    public class UnlockContainerInstanceRequest { public string ContainerItemInstanceId; }
    public class UnlockContainerItemResult { public List<ItemInstance> GrantedItems; }
    public class ExecuteCloudScriptRequest { public string FunctionName; public object FunctionParameter; public bool? GeneratePlayStreamEvent; }
    public class ExecuteCloudScriptResult { public string FunctionName; public object FunctionResult; }
    public class GetPlayerStatisticsRequest { public List<string> StatisticNames; }
    public class GetPlayerStatisticsResult { public List<StatisticValue> Statistics; }
    public class GetTitleNewsRequest { }
    public class GetTitleNewsResult { public List<TitleNewsItem> News; }
    public class GetLeaderboardRequest { public string StatisticName; public int? MaxResultsCount; }
    public class GetLeaderboardResult { public List<PlayerLeaderboardEntry> Leaderboard; }
    public class GetLeaderboardAroundPlayerRequest { public string StatisticName; public int? MaxResultsCount; }
    public class GetLeaderboardAroundPlayerResult { public List<PlayerLeaderboardEntry> Leaderboard; }
    public class MatchmakeRequest { public string BuildVersion, GameMode; public Region? Region; }
    public class MatchmakeResult { public MatchmakeStatus? Status; public string ServerIPV4Address, LobbyID, Ticket; public int? ServerPort; }
}
