// Stand-in for the PlayFab title's backend: the title (TitleData.json), the players' accounts (a file) and the CloudScript.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;

namespace PlayFab
{
    internal class PlayFabException : Exception
    {
        public readonly PlayFabErrorCode Code;
        public PlayFabException(PlayFabErrorCode code, string message) : base(message) { Code = code; }
    }

    internal class CatalogEntry
    {
        public string ItemId, ItemClass, DisplayName, Description;
        public Dictionary<string, uint> VirtualCurrencyPrices = new Dictionary<string, uint>();
        public JObject CustomData;
        public List<string> Contents;   // a container's grant: "Gold-50", "Gems-5" or "<ItemId>*<count>"
        public int? Uses;               // consumable: uses per grant; the instances of one item stack
    }

    internal class TitleFile
    {
        public string CatalogVersion;
        public List<CatalogEntry> Catalog;
        public Dictionary<string, JToken> TitleData;
        public List<TitleNewsItem> News;
        public Account NewAccount;      // what a new account starts with (Items: the ItemIds granted)
    }

    internal class Account
    {
        public string PlayFabId, DisplayName, Day;
        public int LastGold;
        public List<string> Items;
        public List<ItemInstance> Inventory = new List<ItemInstance>();
        public Dictionary<string, int> VirtualCurrency = new Dictionary<string, int>(), Statistics = new Dictionary<string, int>();
        public Dictionary<string, string> Data = new Dictionary<string, string>(), ReadOnlyData = new Dictionary<string, string>();
    }

    internal class Store
    {
        public long NextId = 0x4E470000;
        public Dictionary<string, Account> Accounts = new Dictionary<string, Account>();   // by device id
    }

    internal static class Backend
    {
        public const string FileName = "PlayFabAccounts.json";
        static TitleFile title;
        static Store store;
        static string path;
        public static Account Player;

        public static TitleFile Title => title ??= JsonConvert.DeserializeObject<TitleFile>(File.ReadAllText(Path.Combine(
            Path.GetDirectoryName(typeof(Backend).Assembly.Location) is { Length: > 0 } dir ? dir : AppContext.BaseDirectory, "TitleData.json")));

        static string FilePath => string.IsNullOrEmpty(path) ? null : Path.Combine(path, FileName);

        // Loads the accounts at first use and again whenever persistentDataPath changes (a fresh start).
        public static void Sync()
        {
            var current = Application.persistentDataPath ?? "";
            if (store != null && current == path)
                return;
            path = current;
            Player = null;
            store = FilePath != null && File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) : new Store();
        }

        public static void Save()
        {
            if (FilePath == null)
                return;
            Directory.CreateDirectory(path);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(store, Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
        }

        static string NewId() => (++store.NextId).ToString("X16");

        public static Account Login(string device, bool create, out bool created)
        {
            if (string.IsNullOrEmpty(device))
                throw new PlayFabException(PlayFabErrorCode.InvalidParams, "AndroidDeviceId is required");
            created = !store.Accounts.TryGetValue(device, out var player);
            if (created)
            {
                if (!create)
                    throw new PlayFabException(PlayFabErrorCode.AccountNotFound, "No account for device " + device);
                var start = Title.NewAccount;
                player = new Account { PlayFabId = NewId(), VirtualCurrency = new Dictionary<string, int>(start.VirtualCurrency), ReadOnlyData = new Dictionary<string, string>(start.ReadOnlyData) };
                foreach (var id in start.Items)
                    Grant(player, id);
                store.Accounts[device] = player;
            }
            NewDay(player);
            return Player = player;
        }

        // Daily challenge attempts come back each day (UTC).
        public static void NewDay(Account player)
        {
            var today = DateTime.UtcNow.ToString("yyyy-MM-dd");
            if (player.Day == today)
                return;
            player.Day = today;
            const string key = "DailyChallengeAttemptsRemaining";
            player.ReadOnlyData[key] = Title.NewAccount.ReadOnlyData[key];
        }

        // Title data values are strings; the current daily challenge runs from today's midnight UTC to the next.
        public static Dictionary<string, string> TitleData()
        {
            var data = Title.TitleData.ToDictionary(p => p.Key, p => p.Value.Type == JTokenType.String ? (string)p.Value : p.Value.ToString(Formatting.None));
            if (data.TryGetValue("CurrentDailyChallenge", out var json))
            {
                var challenge = JObject.Parse(json);
                long day = new DateTimeOffset(DateTime.UtcNow.Date).ToUnixTimeMilliseconds();
                challenge["startTime"] = day;
                challenge["endTime"] = day + 86400000L;
                data["CurrentDailyChallenge"] = challenge.ToString(Formatting.None);
            }
            return data;
        }

        public static CatalogEntry Item(string itemId) => Title.Catalog.Find(e => e.ItemId == itemId)
            ?? throw new PlayFabException(PlayFabErrorCode.ItemNotFound, "No catalog item " + itemId);

        public static ItemInstance Instance(Account player, string instanceId) => player.Inventory.Find(i => i.ItemInstanceId == instanceId)
            ?? throw new PlayFabException(PlayFabErrorCode.ItemNotFound, "No item instance " + instanceId);

        public static ItemInstance Grant(Account player, string itemId, int count = 1)
        {
            var entry = Item(itemId);
            var item = entry.Uses == null ? null : player.Inventory.Find(i => i.ItemId == itemId);
            if (item == null)
            {
                item = new ItemInstance { ItemId = itemId, ItemInstanceId = NewId(), ItemClass = entry.ItemClass, DisplayName = entry.DisplayName, RemainingUses = entry.Uses == null ? null : 0 };
                if (entry.ItemClass == "GolfClub" || entry.ItemClass == "Weapon")
                    item.CustomData = new Dictionary<string, string> { { "Level", "1" } };
                player.Inventory.Add(item);
            }
            item.RemainingUses += entry.Uses * count;
            return item;
        }

        public static void Take(Account player, ItemInstance item, int count)
        {
            if ((item.RemainingUses ?? 0) < count)
                throw new PlayFabException(PlayFabErrorCode.NoRemainingUses, $"{item.ItemId} has {item.RemainingUses ?? 0} uses, not {count}");
            item.RemainingUses -= count;
            if (item.RemainingUses <= 0)
                player.Inventory.Remove(item);
        }

        public static List<ItemInstance> Unlock(Account player, string instanceId)
        {
            var chest = Instance(player, instanceId);
            var contents = Item(chest.ItemId).Contents ?? throw new PlayFabException(PlayFabErrorCode.ItemIsNotContainer, chest.ItemId + " is not a container");
            player.Inventory.Remove(chest);
            return contents.Select(content =>
            {
                var part = content.Split('-', '*');
                if (content.Contains('-'))
                {
                    Add(player, part[0] == "Gold" ? "GC" : "NG", int.Parse(part[1]));
                    return new ItemInstance { ItemId = content, ItemInstanceId = NewId(), ItemClass = "CurrencyBundle", DisplayName = part[1] + " " + part[0] };
                }
                int count = part.Length > 1 ? int.Parse(part[1]) : 1;
                Grant(player, part[0], count);
                return new ItemInstance { ItemId = content, ItemInstanceId = NewId(), ItemClass = "Bundle", DisplayName = content, BundleContents = Enumerable.Repeat(part[0], count).ToList() };
            }).ToList();
        }

        public static int Balance(Account player, string currency) => player.VirtualCurrency.GetValueOrDefault(currency);

        public static void Add(Account player, string currency, int amount) => player.VirtualCurrency[currency] = Balance(player, currency) + amount;

        public static void Pay(Account player, string currency, int amount)
        {
            if (amount < 0 || Balance(player, currency) < amount)
                throw new PlayFabException(PlayFabErrorCode.InsufficientFunds, $"Needs {amount} {currency}, the player has {Balance(player, currency)}");
            Add(player, currency, -amount);
        }

        // Every account with the statistic, highest first (and the player, at 0, when asked to).
        public static List<PlayerLeaderboardEntry> Leaderboard(string statistic, bool withPlayer) => store.Accounts.Values
            .Where(a => a.Statistics.ContainsKey(statistic ?? "") || (withPlayer && a == Player))
            .OrderByDescending(a => a.Statistics.GetValueOrDefault(statistic ?? "")).ThenBy(a => a.PlayFabId)
            .Select((a, i) => new PlayerLeaderboardEntry { PlayFabId = a.PlayFabId, DisplayName = a.DisplayName, Position = i, StatValue = a.Statistics.GetValueOrDefault(statistic ?? "") })
            .ToList();
    }

    // The title's CloudScript: each function the game calls, with the result fields the game reads.
    internal static class CloudScript
    {
        const long ChestWaitMs = 2 * 60 * 60 * 1000L;  // after a star or enemy chest is earned, counting pauses this long
        const int SkinShards = 20, KillsToWinChallenge = 5;

        static long Now => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        static int I(JObject p, string key) => (int?)p[key] ?? 0;
        static string S(JObject p, string key) => (string)p[key];
        static JArray TitleArray(string key) => JArray.Parse(Backend.TitleData()[key]);

        public static JsonObject Run(Account player, string name, JObject p)
        {
            switch (name)
            {
                case "giveStars":
                    return Counter(player, "Star", I(p, "starCount"), "StarChestStarsRequired", "StarChest", "starCount", "starChestWaitTime");
                case "updateKillChest":
                    return Counter(player, "Kill", I(p, "killCount"), "EnemyChestEnemiesRequired", "EnemyChest", "killCount", "killChestWaitTime");
                case "startGameInResort":
                    return StartGame(player, I(p, "resortID"));
                case "startDailyChallenge":
                    return StartDailyChallenge(player);
                case "endGame":
                    return EndGame(player, p);
                case "unlockClub":
                    return Unlock(player, S(p, "clubID"), S(p, "shardID"), (int)TitleArray("UpgradeData")[0]["Shards"], "clubInstance");
                case "unlockWeapon":
                    return Unlock(player, S(p, "weaponId"), S(p, "shardId"), (int)TitleArray("UpgradeData")[0]["Shards"], "weaponInstance");
                case "unlockSkin":
                    return Unlock(player, S(p, "skinId"), S(p, "shardId"), SkinShards, "skinInstance");
                case "upgradeItem":
                    return Upgrade(player, S(p, "itemId"), S(p, "shardId"));
                case "initItemLevel":   // also called for blank instances of items not owned: nothing to do then
                    var item = player.Inventory.Find(i => i.ItemInstanceId == S(p, "itemInstanceId"));
                    if (item != null)
                        (item.CustomData ??= new Dictionary<string, string>()).TryAdd("Level", "1");
                    return new JsonObject();
                case "checkPurchases":
                    return CheckPurchases(player);
                case "gemSpendResetChestTimer":
                    return ResetChestTimer(player, S(p, "chestType") == "star" ? "Star" : "Kill", I(p, "expectedGemCost"));
                case "finishUnlockChest":
                    return FinishUnlockChest(player, Backend.Instance(player, S(p, "chestInstanceId")), I(p, "gemCost"));
                case "startUnlockChest":
                    return Mark(player, S(p, "chestInstanceId"), ("Unlocking", "true"), ("UnlockedTime", Now.ToString()));
                case "setChestSlot":
                    return Mark(player, S(p, "chestInstanceId"), ("ChestSlot", I(p, "chestSlot").ToString()));
                case "useDoubleGold":
                    Backend.Add(player, "GC", player.LastGold);
                    var doubled = new JsonObject { ["gold"] = player.LastGold };
                    player.LastGold = 0;
                    return doubled;
                default:
                    throw new PlayFabException(PlayFabErrorCode.CloudScriptNotFound, "No CloudScript function " + name);
            }
        }

        static JsonObject Mark(Account player, string instanceId, params (string Key, string Value)[] data)
        {
            var item = Backend.Instance(player, instanceId);
            item.CustomData ??= new Dictionary<string, string>();
            foreach (var pair in data)
                item.CustomData[pair.Key] = pair.Value;
            return new JsonObject();
        }

        // Stars and kills count towards a chest (read-only data <kind>Count); earning one starts a wait (<kind>ChestTime,
        // epoch ms of its end) during which nothing counts.
        static JsonObject Counter(Account player, string kind, int add, string requiredKey, string chestId, string countName, string waitName)
        {
            var data = player.ReadOnlyData;
            long until = long.Parse(data.GetValueOrDefault(kind + "ChestTime", "0")), now = Now;
            int count = int.Parse(data.GetValueOrDefault(kind + "Count", "0")), required = int.Parse(Backend.TitleData()[requiredKey]);
            bool newChest = false;
            if (until <= now)
            {
                count += Math.Max(0, add);
                if (count >= required)
                {
                    Backend.Grant(player, chestId);
                    count = 0;
                    until = now + ChestWaitMs;
                    newChest = true;
                }
            }
            data[kind + "Count"] = count.ToString();
            data[kind + "ChestTime"] = until.ToString();
            return new JsonObject { [countName] = count, [waitName] = (int)(Math.Max(0, until - now) / 1000), ["newChest"] = newChest };
        }

        static JToken Hole(int resortId, int holeId) =>
            TitleArray("ResortData").FirstOrDefault(r => (int)r["ID"] == resortId)?["Holes"].FirstOrDefault(h => (int)h["ID"] == holeId)
            ?? throw new PlayFabException(PlayFabErrorCode.InvalidParams, $"No hole {holeId} in resort {resortId}");

        static JToken Challenge()
        {
            var id = (int)JObject.Parse(Backend.TitleData()["CurrentDailyChallenge"])["ID"];
            return TitleArray("DailyChallengeData").FirstOrDefault(c => (int)c["ID"] == id);
        }

        // The holes of a resort come in turn, by the number of games played; so does the wind.
        static JsonObject StartGame(Account player, int resortId)
        {
            var resort = TitleArray("ResortData").FirstOrDefault(r => (int)r["ID"] == resortId)
                ?? throw new PlayFabException(PlayFabErrorCode.InvalidParams, "No resort " + resortId);
            int games = player.Statistics.GetValueOrDefault("GamesPlayed");
            var hole = resort["Holes"][games % resort["Holes"].Count()];
            return new JsonObject
            {
                ["resortID"] = resortId, ["holeID"] = (int)hole["ID"],
                ["windSpeed"] = games * 3 % ((int)hole["MaxWindSpeed"] + 1), ["windDir"] = games * 45 % 360
            };
        }

        static JsonObject StartDailyChallenge(Account player)
        {
            const string key = "DailyChallengeAttemptsRemaining";
            Backend.NewDay(player);
            var challenge = Challenge();
            int left = int.Parse(player.ReadOnlyData[key]);
            if (challenge == null || left <= 0)
                return new JsonObject { ["ok"] = false, ["windSpeed"] = 0, ["windDir"] = 0 };
            player.ReadOnlyData[key] = (left - 1).ToString();
            var hole = Hole((int)challenge["ResortID"], (int)challenge["HoleID"]);
            return new JsonObject { ["ok"] = true, ["windSpeed"] = (int)hole["MaxWindSpeed"] / 2, ["windDir"] = (int)challenge["ID"] * 45 % 360 };
        }

        // Grants the coins collected as gold, adds to the statistics and the hole's best score; a daily challenge won
        // (par made, or enough kills) grants its first reward.
        static JsonObject EndGame(Account player, JObject p)
        {
            int score = I(p, "score"), strokes = I(p, "strokes"), enemies = I(p, "enemies"), coins = Math.Max(0, I(p, "coins"));
            var stats = player.Statistics;
            void Add(string name, int value) => stats[name] = stats.GetValueOrDefault(name) + value;
            void Best(string name, int value) => stats[name] = stats.TryGetValue(name, out var old) ? Math.Max(old, value) : value;
            Add("Exp", Math.Max(0, score));
            Add("Strokes", strokes);
            Add("EnemyKills", enemies);
            Add("GamesPlayed", 1);
            Add("CoinsCollected", coins);
            Add("BallDistanceTraveled", (int)Math.Round((double?)p["distance"] ?? 0));
            Best($"{I(p, "resort")}_{I(p, "hole")}_score", score);
            Backend.Add(player, "GC", coins);
            player.LastGold = coins;
            bool won = false;
            var challenge = Challenge();
            if ((bool?)p["dailyChallenge"] == true && challenge != null && (int)challenge["ID"] == I(p, "dailyChallengeServerId"))
            {
                Best("DailyChallengeScore", score);
                won = challenge["ObjectiveType"].ToString() is "KillEnemies" or "1"
                    ? enemies >= KillsToWinChallenge
                    : strokes <= (int)Hole((int)challenge["ResortID"], (int)challenge["HoleID"])["Par"];
                if (won)
                    Backend.Grant(player, (string)challenge["FirstRewardID"]);
            }
            return new JsonObject { ["gold"] = coins, ["hasWon"] = won };
        }

        // Trades the shards of an item the player doesn't own yet for the item; "-1" when that can't be done.
        static JsonObject Unlock(Account player, string itemId, string shardId, int cost, string resultKey)
        {
            var shard = player.Inventory.Find(i => i.ItemId == shardId);
            bool ok = shard != null && (string)Backend.Item(shardId).CustomData?["ShardItemID"] == itemId
                && shard.RemainingUses >= cost && !player.Inventory.Exists(i => i.ItemId == itemId);
            if (ok)
                Backend.Take(player, shard, cost);
            return new JsonObject { [resultKey] = ok ? Backend.Grant(player, itemId).ItemInstanceId : "-1" };
        }

        // Raises an owned item's level by one for the shards and gold of UpgradeData[level], where UpgradeData lists the next level.
        static JsonObject Upgrade(Account player, string itemId, string shardId)
        {
            var item = player.Inventory.Find(i => i.ItemId == itemId)
                ?? throw new PlayFabException(PlayFabErrorCode.ItemNotFound, "The player doesn't own " + itemId);
            var shard = player.Inventory.Find(i => i.ItemId == shardId);
            var upgrades = TitleArray("UpgradeData");
            int level = item.CustomData != null && item.CustomData.TryGetValue("Level", out var text) ? int.Parse(text) : 1;
            if (level + 1 >= upgrades.Count)
                throw new PlayFabException(PlayFabErrorCode.InvalidParams, itemId + " is at its highest level");
            int shards = (int)upgrades[level]["Shards"], gold = (int)upgrades[level]["Gold"];
            if ((string)Backend.Item(shardId).CustomData?["ShardItemID"] != itemId || (shard?.RemainingUses ?? 0) < shards || Backend.Balance(player, "GC") < gold)
                throw new PlayFabException(PlayFabErrorCode.InsufficientFunds, $"Level {level + 1} of {itemId} takes {shards} {shardId} and {gold} gold");
            if (shards > 0)
                Backend.Take(player, shard, shards);
            Backend.Add(player, "GC", -gold);
            (item.CustomData ??= new Dictionary<string, string>())["Level"] = (level + 1).ToString();
            return new JsonObject { ["level"] = level + 1 };
        }

        // Takes the gems when the player has them
        static bool PayGems(Account player, int gems)
        {
            if (gems < 0 || Backend.Balance(player, "NG") < gems)
                return false;
            Backend.Add(player, "NG", -gems);
            return true;
        }

        static JsonObject ResetChestTimer(Account player, string kind, int gems)
        {
            bool ok = PayGems(player, gems);
            if (ok)
            {
                player.ReadOnlyData[kind + "ChestTime"] = Now.ToString();
            }
            return new JsonObject { ["GemCost"] = ok ? gems : 0, ["OK"] = ok };
        }

        // Pays gems to finish a chest's unlocking at once: it is then as if it had started MinutesToOpen ago.
        static JsonObject FinishUnlockChest(Account player, ItemInstance chest, int gems)
        {
            bool ok = PayGems(player, gems);
            if (ok)
            {
                int minutes = (int?)Backend.Item(chest.ItemId).CustomData?["MinutesToOpen"] ?? 0;
                Mark(player, chest.ItemInstanceId, ("Unlocking", "true"), ("UnlockedTime", (Now - minutes * 60000L).ToString()));
            }
            return new JsonObject { ["Result"] = ok ? "true" : "false" };
        }

        // Credits the currency packs that the store was paid for since the last check, as the title's IAP data gives them.
        static JsonObject CheckPurchases(Account player)
        {
            var results = new List<JsonObject>();
            foreach (var productId in UnityEngine.Purchasing.StandardPurchasingModule.UncheckedPurchases)
            {
                var iap = TitleArray("IAP").First(i => (string)i["ProductID"] == productId);
                Backend.Add(player, (string)iap["CurrencyType"], (int)iap["CurrencyAmount"]);
                results.Add(new JsonObject { ["CurrencyType"] = (string)iap["CurrencyType"], ["CurrencyAmount"] = (int)iap["CurrencyAmount"] });
            }
            UnityEngine.Purchasing.StandardPurchasingModule.UncheckedPurchases.Clear();
            return new JsonObject { ["Results"] = results };
        }
    }
}
