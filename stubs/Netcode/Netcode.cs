// Stand-in for the netcode library and its relay transport (Unity.Netcode,
// Unity.Netcode.Transports.UTP, Unity.Networking.Transport.Relay): one peer a process, kept on the
// scene's NetworkManager object. Not the real library; nothing is sent over a network, so a
// client started here meets no host and sees no objects spawned elsewhere.
using System;
using System.Collections.Generic;
using Unity.Netcode.Transports.UTP;
using Unity.Networking.Transport.Relay;
using Unity.Services.Relay.Models;
using UnityEngine;

namespace Unity.Netcode
{
    /// <summary>
    /// An entry of NetworkManager.ConnectedClients.
    /// </summary>
    public class NetworkClient
    {
        internal NetworkClient(ulong clientId)
        {
            ClientId = clientId;
        }

        internal ulong ClientId { get; }
    }

    /// <summary>
    /// This process's peer. A host is client 0 and also counts as a client; a client started here
    /// is client 1. Only the host keeps ConnectedClients.
    /// </summary>
    public class NetworkManager : MonoBehaviour
    {
        /// <summary>
        /// The first NetworkManager that woke, until it is destroyed.
        /// </summary>
        public static NetworkManager Singleton { get; internal set; }

        private bool isHost;
        private bool isClient;
        private ulong localClientId;
        private readonly Dictionary<ulong, NetworkClient> connectedClients = new Dictionary<ulong, NetworkClient>();

        public bool IsHost
        {
            get { return isHost; }
        }

        public bool IsClient
        {
            get { return isClient; }
        }

        public ulong LocalClientId
        {
            get { return localClientId; }
        }

        public Dictionary<ulong, NetworkClient> ConnectedClients
        {
            get { return connectedClients; }
        }

        public IReadOnlyList<ulong> ConnectedClientsIds
        {
            get { return new List<ulong>(connectedClients.Keys); }
        }

        private void Awake()
        {
            if (Singleton == null)
            {
                Singleton = this;
            }
        }

        private void OnDestroy()
        {
            if (Singleton == this)
            {
                Singleton = null;
            }
        }

        /// <summary>
        /// Needs relay data on this object's UnityTransport; false (and a log line) without it or
        /// while already started.
        /// </summary>
        public bool StartHost()
        {
            if (!CanStart("host"))
            {
                return false;
            }
            isHost = true;
            isClient = true;
            localClientId = 0;
            connectedClients[0] = new NetworkClient(0);
            return true;
        }

        /// <summary>
        /// Needs relay data on this object's UnityTransport; false (and a log line) without it or
        /// while already started.
        /// </summary>
        public bool StartClient()
        {
            if (!CanStart("client"))
            {
                return false;
            }
            isClient = true;
            localClientId = 1;
            return true;
        }

        /// <summary>
        /// Stops the host or client and forgets the connected clients.
        /// </summary>
        public void Shutdown()
        {
            isHost = false;
            isClient = false;
            localClientId = 0;
            connectedClients.Clear();
        }

        private bool CanStart(string role)
        {
            if (isHost || isClient)
            {
                Debug.Log("NetworkManager: cannot start as " + role + ", it is already running.");
                return false;
            }
            UnityTransport transport = GetComponent<UnityTransport>();
            if (transport == null || !transport.hasRelayServerData)
            {
                Debug.Log("NetworkManager: cannot start as " + role + ", the UnityTransport has no relay data.");
                return false;
            }
            return true;
        }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public NetworkManager NetworkManager
        {
            get { return NetworkManager.Singleton; }
        }

        public bool IsHost
        {
            get { return NetworkManager.Singleton != null && NetworkManager.Singleton.IsHost; }
        }

        /// <summary>
        /// True when this GameObject's NetworkObject is spawned and owned by this process's
        /// running peer.
        /// </summary>
        public bool IsOwner
        {
            get
            {
                NetworkObject networkObject = GetComponent<NetworkObject>();
                return networkObject != null && networkObject.IsOwnedLocally;
            }
        }
    }

    public class NetworkObject : MonoBehaviour
    {
        private ulong ownerClientId;
        private bool isSpawned;

        public ulong OwnerClientId
        {
            get { return ownerClientId; }
        }

        public bool IsSpawned
        {
            get { return isSpawned; }
        }

        internal bool IsOwnedLocally
        {
            get
            {
                NetworkManager manager = NetworkManager.Singleton;
                return isSpawned && manager != null && manager.IsClient && ownerClientId == manager.LocalClientId;
            }
        }

        /// <summary>
        /// Spawns it owned by the host (client 0). destroyWithScene is taken and not used: scene
        /// loads destroy it like any scene object.
        /// </summary>
        public void Spawn(bool destroyWithScene = false)
        {
            SpawnWithOwnership(0, destroyWithScene);
        }

        /// <summary>
        /// Only a running host spawns; otherwise, or when already spawned, it logs and does
        /// nothing.
        /// </summary>
        public void SpawnWithOwnership(ulong clientId, bool destroyWithScene = false)
        {
            NetworkManager manager = NetworkManager.Singleton;
            if (manager == null || !manager.IsHost)
            {
                Debug.Log("NetworkObject: " + name + " is not spawned, only a running host spawns.");
                return;
            }
            if (isSpawned)
            {
                Debug.Log("NetworkObject: " + name + " is already spawned.");
                return;
            }
            ownerClientId = clientId;
            isSpawned = true;
        }
    }
}

namespace Unity.Networking.Transport.Relay
{
    /// <summary>
    /// What the transport needs to reach an allocation.
    /// </summary>
    public struct RelayServerData
    {
        internal readonly Guid allocationId;
        internal readonly string connectionType;

        public RelayServerData(Allocation allocation, string connectionType)
        {
            allocationId = allocation.AllocationId;
            this.connectionType = connectionType;
        }

        public RelayServerData(JoinAllocation allocation, string connectionType)
        {
            allocationId = allocation.AllocationId;
            this.connectionType = connectionType;
        }
    }
}

namespace Unity.Netcode.Transports.UTP
{
    public class UnityTransport : MonoBehaviour
    {
        internal bool hasRelayServerData;
        internal RelayServerData relayServerData;

        public void SetRelayServerData(RelayServerData serverData)
        {
            relayServerData = serverData;
            hasRelayServerData = true;
        }
    }
}
