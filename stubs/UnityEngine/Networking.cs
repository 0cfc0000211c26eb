// Stand-in for the engine's old high-level networking (UnityEngine.Networking), host mode on one machine only: this machine is server and only client.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Method)] public class ServerCallbackAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ClientRpcAttribute : Attribute { }

    /// <summary>The link between the server and a client; here only the host's own client.</summary>
    public class NetworkConnection { }

    /// <summary>The host's local client.</summary>
    public class NetworkClient
    {
        public NetworkConnection connection = new NetworkConnection();
    }

    public static class NetworkServer
    {
        internal static NetworkManager host;
        /// <summary>True while a host runs (StartHost until StopHost, or until its manager is destroyed).</summary>
        public static bool active => host != null;
        internal static readonly List<GameObject> spawned = new List<GameObject>();

        /// <summary>Makes an object a networked one; with no remote clients there is nobody to tell, so it is only remembered for StopHost.</summary>
        public static void Spawn(GameObject obj) { spawned.Add(obj); }
    }

    /// <summary>
    /// A networked behaviour. With no code weaver, [ClientRpc] methods are plain calls that
    /// run here, and the host holds every object as server.
    /// </summary>
    public class NetworkBehaviour : MonoBehaviour
    {
        [NonSerialized] private bool _isLocalPlayer;
        public bool isLocalPlayer { get { return _isLocalPlayer; } internal set { _isLocalPlayer = value; } }
    }

    public class NetworkManager : MonoBehaviour
    {
        public GameObject playerPrefab;
        public NetworkClient client;

        /// <summary>
        /// Starts server and local client in the engine's order: OnStartServer, OnStartClient, OnServerReady,
        /// then the player prefab is spawned as the local player.
        /// </summary>
        public virtual NetworkClient StartHost()
        {
            NetworkServer.host = this;
            NetworkServer.spawned.Clear();
            OnStartServer();
            client = new NetworkClient();
            OnStartClient(client);
            OnServerReady(client.connection);
            if (playerPrefab != null)
            {
                GameObject player = Instantiate(playerPrefab);
                foreach (var behaviour in player.GetComponentsInChildren<NetworkBehaviour>(true)) behaviour.isLocalPlayer = true;
                NetworkServer.Spawn(player);
            }
            return client;
        }

        /// <summary>Stops server then client (OnStopClient), and destroys the spawned objects as a disconnecting client does.</summary>
        public virtual void StopHost()
        {
            NetworkServer.host = null;
            OnStopClient();
            client = null;
            foreach (var obj in NetworkServer.spawned) if (obj != null) Destroy(obj);
            NetworkServer.spawned.Clear();
        }

        public virtual void OnStartServer() { }
        public virtual void OnStartClient(NetworkClient client) { }
        public virtual void OnServerReady(NetworkConnection conn) { }
        public virtual void OnStopClient() { }
    }
}
