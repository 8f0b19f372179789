/*
 * Fetches PlayFab leaderboards and caches the results for two minutes, keyed by statistic name and
 * by kind: the global list or the window around the player. Each public getter asks the cache
 * first. On a miss it requests the data, stores it, then passes it to the callback. ClearCache
 * moves the whole cache into a snapshot and starts an empty one, so GetSnapshotScore can still
 * return the player's earlier local entry after fresher results arrive.
 */
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

public class LeaderboardData : MonoBehaviour
{
    private enum LeaderboardType
    {
        Global,
        Local,
    }

    /// <summary>
    /// Because this is a struct, reading it from the dictionary yields a copy, so updates replace
    /// the whole entry.
    /// </summary>
    private struct LeaderboardCacheEntry
    {
        public List<PlayerLeaderboardEntry> leaderboardEntries;
        public System.DateTime expiration;
    }

    // Maps the leaderboard's statistic name to cached entries
    private Dictionary<string, Dictionary<LeaderboardType, LeaderboardCacheEntry>> leaderboardCacheEntries;

    private const int LeaderboardCacheExpirationMinutes = 2;

    /// <summary>
    /// Holds the cache as it stood at the last ClearCache call; it stays empty until then.
    /// </summary>
    private Dictionary<string, Dictionary<LeaderboardType, LeaderboardCacheEntry>> leaderboardSnapshot;

    // Use this for initialization
    private void Awake()
    {
        leaderboardSnapshot = new Dictionary<string, Dictionary<LeaderboardType, LeaderboardCacheEntry>>();
        leaderboardCacheEntries = new Dictionary<string, Dictionary<LeaderboardType, LeaderboardCacheEntry>>();
    }

    /// <summary>
    /// Makes sure both dictionary levels exist, so later indexing cannot throw
    /// KeyNotFoundException. A new slot is a default struct with a null list and DateTime.MinValue
    /// as its expiration.
    /// </summary>
    private void CreateEntries(string key, LeaderboardType leaderboardType)
    {
        if (!leaderboardCacheEntries.ContainsKey(key))
        {
            Dictionary<LeaderboardType, LeaderboardCacheEntry> cacheEntry = new Dictionary<LeaderboardType, LeaderboardCacheEntry>();

            cacheEntry.Add(leaderboardType, new LeaderboardCacheEntry());

            leaderboardCacheEntries.Add(key, cacheEntry);
        }

        if (!leaderboardCacheEntries[key].ContainsKey(leaderboardType))
        {
            leaderboardCacheEntries[key].Add(leaderboardType, new LeaderboardCacheEntry());
        }
    }

    private List<PlayerLeaderboardEntry> GetLeaderboardEntriesFromCache(string key, LeaderboardType leaderboardType)
    {
        CreateEntries(key, leaderboardType);

        LeaderboardCacheEntry cacheEntry = leaderboardCacheEntries[key][leaderboardType];

        // A fresh slot's DateTime.MinValue counts as expired. An entry cached at time t is served
        // until t plus two minutes of local clock time.
        if (cacheEntry.expiration > System.DateTime.Now)
        {
            return cacheEntry.leaderboardEntries;
        }

        return null;
    }

    private void CacheLeaderboardEntries(string key, LeaderboardType leaderboardType, List<PlayerLeaderboardEntry> leaderboardEntries)
    {
        // the cache was cleared while the request was pending
        if (!leaderboardCacheEntries.ContainsKey(key))
        {
            // The late result stays out of the new cache, but the calling lambda still hands it to
            // the callback.
            return;
        }

        LeaderboardCacheEntry cacheEntry = new LeaderboardCacheEntry
        {
            leaderboardEntries = leaderboardEntries,
            expiration = System.DateTime.Now.AddMinutes(LeaderboardCacheExpirationMinutes)
        };

        // Overwrites any earlier entry of this kind, restarting its two-minute window.
        leaderboardCacheEntries[key][leaderboardType] = cacheEntry;
    }

    public void GetLocalLeaderboardEntries(string key, int maxResultsCount, System.Action<List<PlayerLeaderboardEntry>> callback)
    {
        const LeaderboardType leaderboardType = LeaderboardType.Local;
        List<PlayerLeaderboardEntry> cachedLeaderboardEntries = GetLeaderboardEntriesFromCache(key, leaderboardType);

        if (cachedLeaderboardEntries != null)
        {
            // retrieve data from cache
            callback(cachedLeaderboardEntries);
            return;
        }

        // PlayFab returns the ranks surrounding the current player, up to maxResultsCount entries.
        var leaderboardData = new GetLeaderboardAroundPlayerRequest
        {
            StatisticName = key,
            MaxResultsCount = maxResultsCount,
        };

        PlayFabClientAPI.GetLeaderboardAroundPlayer(
            leaderboardData,
            result =>
            {
                CacheLeaderboardEntries(key, leaderboardType, result.Leaderboard);
                callback(result.Leaderboard);
            },
            error =>
            {
                Debug.LogError($"Failed to retrieve {leaderboardType} leaderboard data for {key}. {error.ErrorMessage}");
                // Nothing is cached on failure, so the next call for this key asks PlayFab again.
                callback(null);
            });
    }

    public void GetGlobalLeaderboardEntries(string key, System.Action<List<PlayerLeaderboardEntry>> callback)
    {
        const LeaderboardType leaderboardType = LeaderboardType.Global;
        List<PlayerLeaderboardEntry> cachedLeaderboardEntries = GetLeaderboardEntriesFromCache(key, leaderboardType);

        if (cachedLeaderboardEntries != null)
        {
            // retrieve data from cache
            callback(cachedLeaderboardEntries);
            return;
        }

        // The global request always takes the first 20 ranks, whatever the caller needs.
        var leaderboardData = new GetLeaderboardRequest
        {
            StatisticName = key,
            MaxResultsCount = 20
        };

        PlayFabClientAPI.GetLeaderboard(
            leaderboardData,
            result =>
            {
                CacheLeaderboardEntries(key, leaderboardType, result.Leaderboard);
                callback(result.Leaderboard);
            },
            error =>
            {
                Debug.LogError($"Failed to retrieve {leaderboardType} leaderboard data for {key}. {error.ErrorMessage}");
                callback(null);
            });
    }

    // called when a new game is started, to create our snapshot from
    public void ClearCache()
    {
        // The snapshot takes this very dictionary, not a copy. Pointing the cache field at a new
        // dictionary keeps later caching from changing the snapshot.
        leaderboardSnapshot = leaderboardCacheEntries;

        leaderboardCacheEntries = new Dictionary<string, Dictionary<LeaderboardType, LeaderboardCacheEntry>>();
    }

    /// <summary>
    /// Searches only local (around-player) snapshot entries, matched on PlayFabManager.PlayFabId.
    /// Returns null when the key or its local list is missing, or when the player is not among the
    /// entries.
    /// </summary>
    public PlayerLeaderboardEntry GetSnapshotScore(string key)
    {
        if (!leaderboardSnapshot.ContainsKey(key))
        {
            return null;
        }

        if (!leaderboardSnapshot[key].ContainsKey(LeaderboardType.Local))
        {
            return null;
        }

        if (leaderboardSnapshot[key][LeaderboardType.Local].leaderboardEntries == null)
        {
            return null;
        }

        return leaderboardSnapshot[key][LeaderboardType.Local].leaderboardEntries.Find(player => player.PlayFabId == PlayFabManager.PlayFabId);
    }
}
