/*
 * Manages a player's session with Unity Gaming Services: it signs the player in, creates, finds,
 * joins and leaves lobbies, and starts a Relay-backed Netcode host or client. Awake keeps one
 * persistent instance through a static flag, and Start initializes the services that every later
 * call needs. A successful login builds netcodePlayer, which is sent as the local player on each
 * lobby create or join. Update drives a heartbeat for the host and polling for clients. The host's
 * StartRelay starts a relay host and writes State "JoinRelay" and the join code into lobby data,
 * and a polling client that reads these joins the relay once.
 */
using System.Collections.Generic;
using Unity.Services.Authentication;
using Unity.Services.Core;
using Unity.Services.Lobbies.Models;
using UnityEngine;
using Unity.Services.Lobbies;
using System.Threading.Tasks;
using Unity.Networking.Transport.Relay;
using Unity.Services.Relay;
using Unity.Services.Relay.Http;
using Unity.Services.Lobbies.Http;
using Unity.Services.Relay.Models;
using Unity.Netcode;
using Unity.Netcode.Transports.UTP;
using Unity.Services.CloudSave;

public class NetcodeManager : MonoBehaviour
{
    /// <summary>
    /// Read by LoginPlayer; loginName also becomes the player's "Name" data, in the anonymous login
    /// too.
    /// </summary>
    public string loginName;
    public string loginPassword;

    /// <summary>
    /// Replaced on every successful login and passed as the local player in create and join
    /// options.
    /// </summary>
    public Player netcodePlayer;
    /// <summary>
    /// Latest lobby snapshot, replaced by each create, join, update and fetch; Awake assigns an
    /// empty Lobby, so the null checks below pass even before any lobby is created or joined.
    /// </summary>
    public Lobby netcodeLobby;
    /// <summary>
    /// Filled by ListLobbies and searched by JoinLobbyByName.
    /// </summary>
    public QueryResponse netcodeLobbyList;

    /// <summary>
    /// isLobbyHost enables the heartbeat and isLobbyClient enables polling in Update.
    /// </summary>
    public bool isLobbyHost;
    public bool isLobbyClient;

    /// <summary>
    /// Outcome and message of the most recent login attempt.
    /// </summary>
    public LoginResponse loginResponse;

    public struct LoginResponse
    {
        public bool login;
        public string login_response;
    }

    /// <summary>
    /// 1-based position of the local player in the lobby's player list, set by SetPlayerId; it
    /// stays 1 until then.
    /// </summary>
    public int playerId = 1;
    private bool isPrivate = false;
    private int maxPlayer = 8;
    /// <summary>
    /// Countdowns in seconds, lowered each frame and reset to the same values when they fire.
    /// </summary>
    private float heartbeatLobbyTimer = 8f;
    private float pollingLobbyTimer = 5f;
    /// <summary>
    /// Set when polling starts JoinRelay so later polls don't start it again; cleared by LeaveLobby
    /// and by a failed JoinRelay.
    /// </summary>
    private bool joinRelayOnce = false;

    private void Awake()
    {
        // The first instance sets the static flag and survives scene loads; any later instance
        // destroys its own GameObject, so only one manager runs.
        if (!CommonValues.bCreateNetworkManagerOnce)
        {
            CommonValues.bCreateNetworkManagerOnce = true;

            netcodePlayer = new Player();
            netcodeLobby = new Lobby();

            netcodeLobbyList = new QueryResponse();

            DontDestroyOnLoad(transform.gameObject);
        }
        else
        {
            Destroy(transform.gameObject);
        }
    }

    // Start is called before the first frame update
    async void Start()
    {
        // Clears the login state before any login attempt can fill it.
        loginResponse.login = false;
        loginResponse.login_response = "";

        // Start is async void, so Update and other calls can run before initialization finishes.
        await UnityServices.InitializeAsync();
    }

    // Update is called once per frame
    void Update()
    {
        HandleLobbyHeartbeat();
        HandleLobbyPolling();
    }

    public async Task<bool> LoginPlayer()
    {
        // Already signed in: returns true without touching netcodePlayer or loginResponse.
        if (!AuthenticationService.Instance.IsSignedIn)
        {
            try
            {
                Debug.Log("Trying to sign up a player ...");
                // Sign-up is tried first; any AuthenticationException from it is reported as an
                // existing player and sign-in is tried next with the same credentials.
                await AuthenticationService.Instance.SignUpWithUsernamePasswordAsync(loginName, loginPassword);
                Debug.Log("Player signed up as " + AuthenticationService.Instance.PlayerId);

                // Player data values are strings; Member visibility limits them to lobby members,
                // and Id, Mode and State start at "0".
                netcodePlayer = new Player(AuthenticationService.Instance.PlayerId, data: new Dictionary<string, PlayerDataObject>());
                netcodePlayer.Data.Add("Id", new PlayerDataObject(visibility: PlayerDataObject.VisibilityOptions.Member, value: "0"));
                netcodePlayer.Data.Add("Name", new PlayerDataObject(visibility: PlayerDataObject.VisibilityOptions.Member, value: loginName));
                netcodePlayer.Data.Add("Mode", new PlayerDataObject(visibility: PlayerDataObject.VisibilityOptions.Member, value: "0"));
                netcodePlayer.Data.Add("State", new PlayerDataObject(visibility: PlayerDataObject.VisibilityOptions.Member, value: "0"));

                loginResponse.login = true;
                loginResponse.login_response = "Player signed up successfully";
                return true;
            }
            catch (AuthenticationException e)
            {
                loginResponse.login = false;
                loginResponse.login_response = "Player already exist";
                Debug.Log(e.Message);
            }

            // Reached only after sign-up failed, which leaves the player signed out, so sign-in
            // runs.
            if (!AuthenticationService.Instance.IsSignedIn)
            {
                try
                {
                    Debug.Log("Trying to sign in a player ...");
                    await AuthenticationService.Instance.SignInWithUsernamePasswordAsync(loginName, loginPassword);
                    Debug.Log("Player signed in as " + AuthenticationService.Instance.PlayerId);

                    netcodePlayer = new Player(AuthenticationService.Instance.PlayerId, data: new Dictionary<string, PlayerDataObject>());
                    netcodePlayer.Data.Add("Id", new PlayerDataObject(visibility: PlayerDataObject.VisibilityOptions.Member, value: "0"));
                    netcodePlayer.Data.Add("Name", new PlayerDataObject(visibility: PlayerDataObject.VisibilityOptions.Member, value: loginName));
                    netcodePlayer.Data.Add("Mode", new PlayerDataObject(visibility: PlayerDataObject.VisibilityOptions.Member, value: "0"));
                    netcodePlayer.Data.Add("State", new PlayerDataObject(visibility: PlayerDataObject.VisibilityOptions.Member, value: "0"));

                    loginResponse.login = true;
                    loginResponse.login_response = "Player signed in successfully";
                    return true;
                }
                catch (AuthenticationException e)
                {
                    loginResponse.login = false;
                    // Any AuthenticationException from sign-in is reported as a wrong password.
                    loginResponse.login_response = "Wrong Password";
                    Debug.Log(e.Message);
                }
            }

            // Both attempts failed; loginResponse holds the sign-in failure message.
            return false;
        }

        return true;
    }

    public async Task<bool> LoginPlayerAnonymously()
    {
        if (!AuthenticationService.Instance.IsSignedIn)
        {
            try
            {
                Debug.Log("Trying to sign up a player ...");
                // Anonymous sign-in needs no credentials, yet the player's Name is still taken
                // from loginName.
                await AuthenticationService.Instance.SignInAnonymouslyAsync();
                Debug.Log("Player signed in as " + AuthenticationService.Instance.PlayerId);

                netcodePlayer = new Player(AuthenticationService.Instance.PlayerId, data: new Dictionary<string, PlayerDataObject>());
                netcodePlayer.Data.Add("Id", new PlayerDataObject(visibility: PlayerDataObject.VisibilityOptions.Member, value: "0"));
                netcodePlayer.Data.Add("Name", new PlayerDataObject(visibility: PlayerDataObject.VisibilityOptions.Member, value: loginName));
                netcodePlayer.Data.Add("Mode", new PlayerDataObject(visibility: PlayerDataObject.VisibilityOptions.Member, value: "0"));
                netcodePlayer.Data.Add("State", new PlayerDataObject(visibility: PlayerDataObject.VisibilityOptions.Member, value: "0"));

                loginResponse.login = true;
                loginResponse.login_response = "Player signed in anonymously";
                return true;
            }
            catch (AuthenticationException e)
            {
                loginResponse.login = false;
                loginResponse.login_response = "No connection to the server";
                Debug.Log(e.Message);
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// async void, so callers can't await it; netcodeLobby, isLobbyHost and playerId change only
    /// once the request returns. The initial State "JoinLobby" keeps polling clients from joining a
    /// relay until StartRelay sets "JoinRelay".
    /// </summary>
    public async void CreateLobby(string lobby_name)
    {
        try
        {
            CreateLobbyOptions options = new CreateLobbyOptions()
            { 
                Player = netcodePlayer,
                IsPrivate = isPrivate,
                Data = new Dictionary<string, DataObject>()
                {
                    { "State", new DataObject(DataObject.VisibilityOptions.Public, "JoinLobby") },
                    { "Key", new DataObject(DataObject.VisibilityOptions.Public, "0") },
                }
            };
     
            // Capacity is maxPlayer (8), and isPrivate false lets the lobby appear in queries.
            netcodeLobby = await LobbyService.Instance.CreateLobbyAsync(lobby_name, maxPlayer, options);
            Debug.Log("Create Lobby:\nLobby Name: " + netcodeLobby.Name + "\nMax. Players: " + netcodeLobby.MaxPlayers);

            isLobbyHost = true;
            // Reads the new lobby's player list to set playerId for the creator.
            SetPlayerId();
        }
        catch (LobbyServiceException e)
        {
            Debug.Log(e);
        }
    }

    public async void ListLobbies()
    {
        try
        {
            // Replaces the cached list, so JoinLobbyByName only sees lobbies found by the last
            // completed call here.
            netcodeLobbyList = await Lobbies.Instance.QueryLobbiesAsync();
            Debug.Log("Lobbies found: " + netcodeLobbyList.Results.Count);

            foreach(Lobby lobby in netcodeLobbyList.Results)
            {
                Debug.Log("Found Lobby:\nLobby Name: " + lobby.Name + "\nMax. Players: " + lobby.MaxPlayers);
            }
        }
        catch (LobbyServiceException e)
        {
            Debug.Log(e);
        }
    }

    public async void JoinLobbyByName(string lobby_name)
    {
        try
        {
            // Without a name match nothing is joined and nothing is logged; if several lobbies
            // share the name, each is joined in turn and netcodeLobby ends as the last one.
            foreach (Lobby lobby in netcodeLobbyList.Results)
            {
                if (lobby.Name == lobby_name)
                {
                    netcodeLobby = await Lobbies.Instance.JoinLobbyByIdAsync(lobby.Id, new JoinLobbyByIdOptions { Player = netcodePlayer });
                    Debug.Log("Joined Lobby: " + lobby.Name);

                    isLobbyClient = true;
                    SetPlayerId();
                }
            }
        }
        catch (LobbyServiceException e)
        {
            Debug.Log(e);
        }
    }

    public async void JoinLobbyByCode(string lobby_code)
    {
        try
        {
            // Joining by code needs no prior ListLobbies.
            netcodeLobby = await Lobbies.Instance.JoinLobbyByCodeAsync(lobby_code, new JoinLobbyByCodeOptions { Player = netcodePlayer });
            Debug.Log("Joined Lobby: " + netcodeLobby.Name);

            isLobbyClient = true;
            SetPlayerId();
        }
        catch (LobbyServiceException e)
        {
            Debug.Log(e);
        }
    }

    public async void LeaveLobby()
    {
        // Only the client flags are cleared; isLobbyHost is left as it is.
        if (netcodeLobby != null)
        {
            try
            {
                // The client flags are cleared before the request, so polling stops even if
                // removal fails, and the relay of a lobby joined later is joined too. netcodeLobby
                // still holds the old lobby afterwards.
                isLobbyClient = false;
                joinRelayOnce = false;
                await LobbyService.Instance.RemovePlayerAsync(netcodeLobby.Id, AuthenticationService.Instance.PlayerId);
            }
            catch (LobbyServiceException e)
            {
                Debug.Log(e);
            }
        }
    }

    public async void RemoveLobby()
    {
        // Only the lobby's host may delete it; isLobbyHost is cleared before the request so the
        // heartbeat stops even if deletion fails, and netcodeLobby keeps the deleted lobby.
        if (netcodeLobby != null && netcodeLobby.HostId == netcodePlayer.Id)
        {
            try
            {
                isLobbyHost = false;
                await LobbyService.Instance.DeleteLobbyAsync(netcodeLobby.Id);
                Debug.Log("Deleted lobby " + netcodeLobby.Name + " (" + netcodeLobby.Id + ")");
            }
            catch (LobbyServiceException e)
            {
                Debug.Log(e);
            }
        }
    }

    /// <summary>
    /// Runs every frame from Update. At 60 fps each deltaTime is about 0.0167 s, so the timer drops
    /// below zero after roughly 480 frames. It is reset before the awaits so frames that run while
    /// the request is pending don't send more pings.
    /// </summary>
    private async void HandleLobbyHeartbeat()
    {
        if(netcodeLobby != null)
        {
            if (isLobbyHost)
            {
                heartbeatLobbyTimer -= Time.deltaTime;

                if (heartbeatLobbyTimer < 0f)
                {
                    heartbeatLobbyTimer = 8f;
                    try
                    {
                        await LobbyService.Instance.SendHeartbeatPingAsync(netcodeLobby.Id);
                        // Refreshes the host's snapshot after the ping so it shows players who
                        // have joined since.
                        netcodeLobby = await LobbyService.Instance.GetLobbyAsync(netcodeLobby.Id);
                    }
                    catch (LobbyServiceException e)
                    {
                        Debug.Log(e);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Client side: fetches the lobby every 5 s and watches its data for the relay signal written
    /// by StartRelay.
    /// </summary>
    private async void HandleLobbyPolling()
    {
        if (netcodeLobby != null)
        {
            if (isLobbyClient)
            {
                pollingLobbyTimer -= Time.deltaTime;

                if (pollingLobbyTimer < 0f)
                {
                    // Reset before the await so only one fetch starts per interval.
                    pollingLobbyTimer = 5f;

                    try
                    {
                        netcodeLobby = await LobbyService.Instance.GetLobbyAsync(netcodeLobby.Id);
                    }
                    catch (LobbyServiceException e)
                    {
                        Debug.Log(e);
                        // A failed fetch skips the relay check until the next poll.
                        return;
                    }

                    if(joinRelayOnce == false)
                    {
                        // Indexing relies on both keys existing, which CreateLobby and
                        // SetLobbyInfos ensure; an empty Key, as written when CreateRelay fails,
                        // keeps clients from joining.
                        if((netcodeLobby.Data["State"].Value == "JoinRelay") && (netcodeLobby.Data["Key"].Value != ""))
                        {
                            // Set before the call because JoinRelay is async void and the next
                            // poll could come before it finishes.
                            joinRelayOnce = true;
                            JoinRelay(netcodeLobby.Data["Key"].Value);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the join code, or an empty string when there is no lobby or the relay request fails.
    /// </summary>
    public async Task<string> CreateRelay()
    {
        string relay_code = "";

        if (netcodeLobby != null)
        {
            try
            {
                // The allocation is sized for maxPlayer connections.
                Allocation serverAllocation = await RelayService.Instance.CreateAllocationAsync(maxPlayer);

                relay_code = await RelayService.Instance.GetJoinCodeAsync(serverAllocation.AllocationId);
                Debug.Log(relay_code);

                // The transport must get the relay data before StartHost; "dtls" is also the
                // connection type the client uses in JoinRelay.
                RelayServerData relayServerData = new RelayServerData(serverAllocation, "dtls");
                NetworkManager.Singleton.GetComponent<UnityTransport>().SetRelayServerData(relayServerData);
                NetworkManager.Singleton.StartHost();
            }
            catch (RelayServiceException e)
            {
                Debug.Log(e);
            }
        }

        return relay_code;
    }

    /// <summary>
    /// Called by polling with the lobby's Key; starts a Netcode client over the relay.
    /// </summary>
    public async void JoinRelay(string relayCode)
    {
        if (netcodeLobby != null)
        {
            try
            {
                Debug.Log("Joining Relay: " + relayCode);
                JoinAllocation joinAllocation = await RelayService.Instance.JoinAllocationAsync(relayCode);

                RelayServerData relayServerData = new RelayServerData(joinAllocation, "dtls");
                NetworkManager.Singleton.GetComponent<UnityTransport>().SetRelayServerData(relayServerData);
                NetworkManager.Singleton.StartClient();
            }
            catch (RelayServiceException e)
            {
                // A later poll that still reads "JoinRelay" tries again.
                joinRelayOnce = false;
                Debug.Log(e);
            }
        }
    }

    public async void StartRelay()
    {
        if (netcodeLobby != null)
        {
            try
            {
                // CreateRelay starts the host and returns the join code, which is then published
                // with State "JoinRelay"; after a relay failure the code written is empty.
                SetLobbyInfos("JoinRelay", await CreateRelay()); 
            }
            catch (LobbyServiceException e)
            {
                Debug.Log(e);
            }
        }
    }

    /// <summary>
    /// Overwrites both the State and Key lobby data and replaces netcodeLobby with the updated
    /// lobby.
    /// </summary>
    public async void SetLobbyInfos(string state, string code)
    {
        if(netcodeLobby != null)
        {
            try
            {
                netcodeLobby = await Lobbies.Instance.UpdateLobbyAsync(netcodeLobby.Id, new UpdateLobbyOptions
                {
                    Data = new Dictionary<string, DataObject>
                    {
                        { "State", new DataObject(DataObject.VisibilityOptions.Public, state) },
                        { "Key", new DataObject(DataObject.VisibilityOptions.Public, code) }
                    }
                });
            }
            catch (LobbyServiceException e)
            {
                Debug.Log(e);
            }
        }
    }

    public async void GetLobbyInfos()
    {
        if (netcodeLobby != null)
        {
            try
            {
                netcodeLobby = await LobbyService.Instance.GetLobbyAsync(netcodeLobby.Id);
            }
            catch (LobbyServiceException e)
            {
                Debug.Log(e);
            }
        }
    }

    /// <summary>
    /// Updates only the local player's Mode and State, stored as strings of the given integers; Id
    /// and Name stay as they were set at login.
    /// </summary>
    public async void SetPlayerInfos(int mode, int state)
    {
        if (netcodeLobby != null)
        {
            try
            {
                netcodeLobby = await LobbyService.Instance.UpdatePlayerAsync(netcodeLobby.Id, netcodePlayer.Id, new UpdatePlayerOptions
                {
                    Data = new Dictionary<string, PlayerDataObject>
                    {
                        { "Mode", new PlayerDataObject(PlayerDataObject.VisibilityOptions.Member, mode.ToString()) },
                        { "State", new PlayerDataObject(PlayerDataObject.VisibilityOptions.Member, state.ToString()) }
                    }
                });
            }
            catch (LobbyServiceException e)
            {
                Debug.Log(e);
            }
        }
    }

    /// <summary>
    /// Counts positions from 1 in netcodeLobby.Players: with Players [A, B, C] and the local player
    /// B, playerId becomes 2. If the local player isn't listed, playerId keeps its old value.
    /// </summary>
    public void SetPlayerId()
    {
        if (netcodeLobby != null)
        {
            int id = 0;
            foreach(Player player in netcodeLobby.Players)
            {
                id += 1;
                if (player.Id == netcodePlayer.Id)
                {
                    playerId = id;
                }
            }
        }
    }

    public async void SaveDataInCloud(Dictionary<string, object> data)
    {
        // netcodePlayer is non-null from Awake on, so this check doesn't show that a login has
        // happened; failures from the save are not caught here.
        if (netcodePlayer != null)
        {
            await CloudSaveService.Instance.Data.Player.SaveAsync(data);
        }
    }

    public async Task<string> LoadDataFromCloud(string key)
    {
        string result = "";

        if (netcodePlayer != null)
        {
            // Only the requested key is loaded.
            var playerData = await CloudSaveService.Instance.Data.Player.LoadAsync(new HashSet<string> { key });
            if (playerData.TryGetValue(key, out var item))
            {
                // The value is read as a string; a missing key leaves the result empty.
                result = item.Value.GetAs<string>();
            }
        }

        return result;
    }
}
