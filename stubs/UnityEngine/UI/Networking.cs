// Stand-in for Unity's UNet (UnityEngine.Networking): not Unity, only what the game's scripts call. In-process only: a client reaches the game server stand-in (GameServer.cs).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Runs what Unity's networking and billing modules report on a later frame.
    internal class NextFrame : MonoBehaviour
    {
        static NextFrame pump;
        static readonly List<Action> due = new List<Action>();

        // Lives until Host.Reset, which ends what was pending or listening before it.
        public static NextFrame Current
        {
            get
            {
                if (pump == null)
                {
                    due.Clear();
                    pump = new GameObject("NextFrame").AddComponent<NextFrame>();
                    DontDestroyOnLoad(pump.gameObject);
                }
                return pump;
            }
        }

        public static void Post(Action action)
        {
            _ = Current;
            due.Add(action);
        }

        void Update()
        {
            var now = due.ToArray();
            due.Clear();
            foreach (var action in now)
                action();
        }
    }
}

namespace UnityEngine.Networking
{
    public enum QosType { Unreliable, ReliableSequenced, ReliableStateUpdate }

    public class ConnectionConfig
    {
        byte channels;
        public byte AddChannel(QosType value) => channels++;
    }

    public static class MsgType
    {
        public const short Connect = 32, Disconnect = 33, Error = 34;
    }

    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    public class NetworkMessage { }

    public class NetworkConnection
    {
        public bool isReady;
        public void Disconnect() => isReady = false;
    }

    public readonly record struct NetworkInstanceId(uint Value)
    {
        public override string ToString() => Value.ToString();
    }

    public class NetworkClient
    {
        readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
        int attempt;
        public NetworkConnection connection { get; private set; }

        public bool Configure(ConnectionConfig config, int maxConnections) => true;
        public void RegisterHandler(short msgType, NetworkMessageDelegate handler) => handlers[msgType] = handler;

        // Reported on the next frame: Connect when the game server listens there, else Error (Timeout).
        public void Connect(string serverIp, int serverPort)
        {
            connection = new NetworkConnection();
            var id = ++attempt;
            NextFrame.Post(() =>
            {
                if (id != attempt)
                    return;
                Report(GameServer.Listens(serverIp, serverPort) ? MsgType.Connect : MsgType.Error);
            });
        }

        void Report(short msgType)
        {
            if (handlers.TryGetValue(msgType, out var handler))
                handler(new NetworkMessage());
        }

        public void Disconnect()
        {
            attempt++;
            connection?.Disconnect();
            GameServer.Leave(connection);
        }

        public void Shutdown()
        {
            Disconnect();
            handlers.Clear();
        }
    }

    public static class ClientScene
    {
        internal static readonly List<GameObject> prefabs = new List<GameObject>();
        public static NetworkConnection readyConnection { get; private set; }
        public static bool ready => readyConnection != null && readyConnection.isReady;
        public static void RegisterPrefab(GameObject prefab)
        {
            prefabs.Remove(prefab);
            prefabs.Add(prefab);
        }

        public static bool Ready(NetworkConnection conn)
        {
            if (conn == null)
                return false;
            readyConnection = conn;
            return conn.isReady = true;
        }

        // Asks the server for a player: it spawns one for this connection on the next frame.
        public static bool AddPlayer(short playerControllerId) => ready && GameServer.AddPlayer(readyConnection);
    }

    // Spawn state that UNet sets on a networked object; the in-process server sets it.
    public class NetworkIdentity : MonoBehaviour
    {
        public NetworkInstanceId netId { get; internal set; }
        public bool isLocalPlayer { get; internal set; }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        NetworkIdentity identity => GetComponent<NetworkIdentity>();
        public NetworkInstanceId netId => identity != null ? identity.netId : default;
        public bool isLocalPlayer => identity != null && identity.isLocalPlayer;

        // What UNet's generated CallCmd* senders do: the command goes to the server (on the channel ClientConnection
        // configured: 0 reliable, 1 unreliable), which passes it on to the clients where this object is a remote player.
        protected void SendCommand(string name, int channel, object[] args, Action onRemoteClient)
        {
            GameServer.Command(this, name, channel, args);
            if (!isLocalPlayer)
                onRemoteClient();
        }
    }
}

namespace UnityEngine.Networking.NetworkSystem
{
    // Only so that the scripts' using directive finds the namespace.
    public class ErrorMessage { }
}
