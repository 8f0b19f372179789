// Stand-in for the game's dedicated server: not the game's server, only what its clients see of it. In-process: it listens at
// the address PlayFab's matchmaker answers (NINJAGOLF_SERVER, "host[:port]", this machine's port 7777 by default), seats each
// client's player, fills the free seats with bots one by one, starts the game when all are seated, and logs the commands it gets.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Networking
{
    internal class GameServer : MonoBehaviour
    {
        const int Seats = 4;               // GamePlayerManager.PlayersPerGame
        const float JoinSeconds = 1f;      // a bot takes a free seat this long after the last seat was taken
        static readonly string[] BotSkins = { "NinjaFemale", "NinjaGreen", "NinjaOni" };
        static GameServer current;

        // The clients' players in the order they came; this process shows the first client, so only its player is local here
        readonly List<(NetworkConnection conn, NetworkIdentity player, int seat)> players = new List<(NetworkConnection, NetworkIdentity, int)>();
        readonly List<int> botSeats = new List<int>();
        float wait;
        bool started;
        uint lastId;

        // Lives until Host.Reset, like the client's side of the network
        static GameServer Current
        {
            get
            {
                if (current == null)
                {
                    current = new GameObject("GameServer").AddComponent<GameServer>();
                    DontDestroyOnLoad(current.gameObject);
                }
                return current;
            }
        }

        internal static bool Listens(string address, int port)
        {
            var at = (Environment.GetEnvironmentVariable("NINJAGOLF_SERVER") ?? "127.0.0.1").Split(':');
            return address == at[0] && port == (at.Length > 1 ? int.Parse(at[1]) : 7777);
        }

        NetworkIdentity Local => players.Count > 0 ? players[0].player : null;
        int Taken => players.Count + botSeats.Count;

        // A client asks for its player: the server seats it and spawns the player prefab the clients registered
        internal static bool AddPlayer(NetworkConnection conn)
        {
            var server = Current;
            if (server.Taken == Seats || server.players.Exists(p => p.conn == conn))
                return false;
            int seat = Enumerable.Range(0, Seats).First(i => !server.players.Exists(p => p.seat == i) && !server.botSeats.Contains(i));
            server.players.Add((conn, null, seat));
            server.wait = 0;
            NextFrame.Post(() => server.Spawn(conn));
            return true;
        }

        void Spawn(NetworkConnection conn)
        {
            int index = players.FindIndex(p => p.conn == conn);
            var prefab = ClientScene.prefabs.LastOrDefault(p => p && p.GetComponent<NetworkBehaviour>());
            if (index < 0 || !prefab)
                return;
            var go = Instantiate(prefab);
            DontDestroyOnLoad(go);
            var player = go.GetComponent<NetworkIdentity>();
            if (!player)
                player = go.AddComponent<NetworkIdentity>();
            player.netId = new NetworkInstanceId(++lastId);
            player.isLocalPlayer = index == 0;
            players[index] = (conn, player, players[index].seat);
            Rpc(player, "RpcSetPlayerNumber", players[index].seat);
        }

        void Update()
        {
            if (!Local || started)
                return;
            wait += Time.deltaTime;
            if (Taken < Seats && wait >= JoinSeconds)
            {
                wait = 0;
                int seat = Enumerable.Range(0, Seats).First(i => !players.Exists(p => p.seat == i) && !botSeats.Contains(i));
                Rpc(Local, "RpcAddBot", BotSkins[botSeats.Count], seat, BotSkins[botSeats.Count]);
                botSeats.Add(seat);
            }
            if (Taken == Seats && players.All(p => p.player))
            {
                started = true;
                Rpc(Local, "RpcSetPlayerState", "Golfing");
            }
        }

        // A client RPC, run on the client's copy of a player
        static void Rpc(NetworkIdentity player, string name, params object[] args)
        {
            foreach (var behaviour in player.GetComponents<NetworkBehaviour>())
            {
                var method = behaviour.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method == null)
                    continue;
                var values = method.GetParameters().Select((p, i) => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, (string)args[i]) : args[i]).ToArray();
                try { method.Invoke(behaviour, values); }
                catch (TargetInvocationException e) { Host.Report(e.InnerException); }
            }
        }

        internal static void Command(NetworkBehaviour sender, string name, int channel, object[] args)
        {
            if (channel == 0)
                Debug.Log("Server: player " + sender.netId + " sent " + name + "(" + string.Join(", ", args) + ")");
        }

        // A client left: its player goes; when it is the client this process shows, the whole game goes
        internal static void Leave(NetworkConnection conn)
        {
            var server = current;
            int index = server == null ? -1 : server.players.FindIndex(p => p.conn == conn);
            if (index < 0)
                return;
            var leaving = index == 0 ? server.players.ToList() : server.players.GetRange(index, 1);
            foreach (var p in leaving)
            {
                server.players.Remove(p);
                if (p.player)
                    Destroy(p.player.gameObject);
            }
            if (index == 0)
            {
                server.botSeats.Clear();
                server.started = false;
            }
        }
    }
}
