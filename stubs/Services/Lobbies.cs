// Stand-in for the lobby service (Unity.Services.Lobbies and its models): lobbies kept in this
// process, every answer a copy of the lobby as it stands. Not the real service.
//
// A lobby held by ANOTHER account is made through the public calls: sign the game's account in
// first, then AuthenticationService.Instance.SignUpWithUsernamePasswordAsync(other name, password)
// (this switches the session to the new account), LobbyService.Instance.CreateLobbyAsync(...), and
// sign the game's account back in with SignInWithUsernamePasswordAsync.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Unity.Services.Authentication;
using Unity.Services.Core;
using Unity.Services.Lobbies.Models;

namespace Unity.Services.Lobbies.Models
{
    public class PlayerDataObject
    {
        public enum VisibilityOptions
        {
            Public,
            Member,
            Private
        }

        public PlayerDataObject(VisibilityOptions visibility, string value)
        {
            Visibility = visibility;
            Value = value;
        }

        /// <summary>
        /// The visibility is stored but never checked, so every caller gets every key, unlike the
        /// real service, which hides Private data and keeps Member data from players outside the
        /// lobby.
        /// </summary>
        internal VisibilityOptions Visibility { get; }
        public string Value { get; }
    }

    public class DataObject
    {
        public enum VisibilityOptions
        {
            Public,
            Member,
            Private
        }

        public DataObject(VisibilityOptions visibility, string value)
        {
            Visibility = visibility;
            Value = value;
        }

        internal VisibilityOptions Visibility { get; }
        public string Value { get; }
    }

    public class Player
    {
        public Player(string id = null, Dictionary<string, PlayerDataObject> data = null)
        {
            Id = id;
            Data = data;
        }

        public string Id { get; internal set; }
        public Dictionary<string, PlayerDataObject> Data { get; internal set; }

        internal Player Copy()
        {
            return new Player(Id, Data == null ? null : new Dictionary<string, PlayerDataObject>(Data));
        }
    }

    /// <summary>
    /// A new Lobby() has Players and Data null.
    /// </summary>
    public class Lobby
    {
        public string Id { get; internal set; }
        public string Name { get; internal set; }
        public int MaxPlayers { get; internal set; }
        public string HostId { get; internal set; }
        public string LobbyCode { get; internal set; }
        public List<Player> Players { get; internal set; }
        public Dictionary<string, DataObject> Data { get; internal set; }

        internal Lobby Copy()
        {
            Lobby copy = (Lobby)MemberwiseClone();
            if (Players != null)
            {
                copy.Players = Players.ConvertAll(player => player.Copy());
            }
            if (Data != null)
            {
                copy.Data = new Dictionary<string, DataObject>(Data);
            }
            return copy;
        }
    }

    /// <summary>
    /// A new QueryResponse() has Results null.
    /// </summary>
    public class QueryResponse
    {
        public List<Lobby> Results { get; internal set; }
    }

    public class CreateLobbyOptions
    {
        public Player Player { get; set; }
        public bool IsPrivate { get; set; }
        public Dictionary<string, DataObject> Data { get; set; }
    }

    public class JoinLobbyByIdOptions
    {
        public Player Player { get; set; }
    }

    public class JoinLobbyByCodeOptions
    {
        public Player Player { get; set; }
    }

    public class UpdateLobbyOptions
    {
        public Dictionary<string, DataObject> Data { get; set; }
    }

    public class UpdatePlayerOptions
    {
        public Dictionary<string, PlayerDataObject> Data { get; set; }
    }
}

namespace Unity.Services.Lobbies
{
    public class LobbyServiceException : RequestFailedException
    {
        public LobbyServiceException(int errorCode, string message) : base(errorCode, message)
        {
        }
    }

    /// <summary>
    /// The same service under the other name src uses.
    /// </summary>
    public static class Lobbies
    {
        public static LobbyService Instance
        {
            get { return LobbyService.Instance; }
        }
    }

    public class LobbyService
    {
        public static LobbyService Instance { get; } = new LobbyService();

        private readonly List<Lobby> lobbies = new List<Lobby>();

        /// <summary>
        /// The caller becomes the host and the first player, with options.Player's data.
        /// </summary>
        public Task<Lobby> CreateLobbyAsync(string lobbyName, int maxPlayers, CreateLobbyOptions options = null)
        {
            try
            {
                string playerId = SignedInPlayerId();
                Player host = options != null && options.Player != null ? options.Player.Copy() : new Player();
                host.Id = playerId;

                Lobby lobby = new Lobby
                {
                    Id = Guid.NewGuid().ToString("N"),
                    Name = lobbyName,
                    MaxPlayers = maxPlayers,
                    HostId = playerId,
                    LobbyCode = StandIn.Codes.New(code => lobbies.Exists(l => l.LobbyCode == code)),
                    Players = new List<Player> { host },
                    Data = options != null && options.Data != null ? new Dictionary<string, DataObject>(options.Data) : new Dictionary<string, DataObject>()
                };
                lobbies.Add(lobby);
                return Task.FromResult(lobby.Copy());
            }
            catch (LobbyServiceException e)
            {
                return Task.FromException<Lobby>(e);
            }
        }

        /// <summary>
        /// Every lobby, as copies.
        /// </summary>
        public Task<QueryResponse> QueryLobbiesAsync()
        {
            // Private lobbies are listed too, with no filter, order or page limit, unlike the real
            // service, which leaves private lobbies out of query results.
            return Task.FromResult(new QueryResponse { Results = lobbies.ConvertAll(lobby => lobby.Copy()) });
        }

        public Task<Lobby> JoinLobbyByIdAsync(string lobbyId, JoinLobbyByIdOptions options = null)
        {
            return Answer(() => Join(FindById(lobbyId), options?.Player));
        }

        public Task<Lobby> JoinLobbyByCodeAsync(string lobbyCode, JoinLobbyByCodeOptions options = null)
        {
            return Answer(() =>
            {
                Lobby lobby = lobbies.Find(l => l.LobbyCode == lobbyCode);
                if (lobby == null)
                {
                    throw new LobbyServiceException(404, "No lobby has the code " + lobbyCode + ".");
                }
                return Join(lobby, options?.Player);
            });
        }

        public Task RemovePlayerAsync(string lobbyId, string playerId)
        {
            return Answer(() =>
            {
                Lobby lobby = FindById(lobbyId);
                // No sign-in or host check is made, and HostId stays as it is even when the host
                // is removed, unlike the real service, which hands the host role to another
                // player.
                lobby.Players.Remove(FindPlayer(lobby, playerId));
                return lobby;
            });
        }

        public Task DeleteLobbyAsync(string lobbyId)
        {
            return Answer(() =>
            {
                Lobby lobby = FindById(lobbyId);
                // Any caller, host or not and even signed out, may delete here, whereas the real
                // service refuses a player who is not the host.
                lobbies.Remove(lobby);
                return lobby;
            });
        }

        public Task SendHeartbeatPingAsync(string lobbyId)
        {
            // Only looks the lobby up: lobbies here never go inactive, unlike the real service,
            // where a lobby that gets no heartbeats is marked inactive.
            return Answer(() => FindById(lobbyId));
        }

        public Task<Lobby> GetLobbyAsync(string lobbyId)
        {
            return Answer(() => FindById(lobbyId));
        }

        /// <summary>
        /// The given data keys replace those keys; the others stay.
        /// </summary>
        public Task<Lobby> UpdateLobbyAsync(string lobbyId, UpdateLobbyOptions options)
        {
            return Answer(() =>
            {
                // Anyone may change the lobby data here, whereas the real service lets only the
                // host do it.
                Lobby lobby = FindById(lobbyId);
                if (options != null && options.Data != null)
                {
                    foreach (KeyValuePair<string, DataObject> entry in options.Data)
                    {
                        lobby.Data[entry.Key] = entry.Value;
                    }
                }
                return lobby;
            });
        }

        /// <summary>
        /// The given data keys replace those keys of that player; the others stay.
        /// </summary>
        public Task<Lobby> UpdatePlayerAsync(string lobbyId, string playerId, UpdatePlayerOptions options)
        {
            return Answer(() =>
            {
                Lobby lobby = FindById(lobbyId);
                Player player = FindPlayer(lobby, playerId);
                if (options != null && options.Data != null)
                {
                    if (player.Data == null)
                    {
                        player.Data = new Dictionary<string, PlayerDataObject>();
                    }
                    foreach (KeyValuePair<string, PlayerDataObject> entry in options.Data)
                    {
                        player.Data[entry.Key] = entry.Value;
                    }
                }
                return lobby;
            });
        }

        /// <summary>
        /// Host/test-facing: forgets every lobby.
        /// </summary>
        public static void Reset()
        {
            Instance.lobbies.Clear();
        }

        // Runs a request at once: a copy of the lobby it returns, or the LobbyServiceException it
        // throws, as a completed task.
        private static Task<Lobby> Answer(Func<Lobby> request)
        {
            try
            {
                return Task.FromResult(request().Copy());
            }
            catch (LobbyServiceException e)
            {
                return Task.FromException<Lobby>(e);
            }
        }

        /// <summary>
        /// The caller joins with the given player's data; without a player it has no data until it
        /// is updated.
        /// </summary>
        private Lobby Join(Lobby lobby, Player player)
        {
            string playerId = SignedInPlayerId();
            if (lobby.Players.Exists(p => p.Id == playerId))
            {
                throw new LobbyServiceException(409, "The player is already in the lobby.");
            }
            if (lobby.Players.Count >= lobby.MaxPlayers)
            {
                throw new LobbyServiceException(409, "The lobby is full.");
            }
            Player joined = player != null ? player.Copy() : new Player();
            joined.Id = playerId;
            lobby.Players.Add(joined);
            return lobby;
        }

        private Lobby FindById(string lobbyId)
        {
            Lobby lobby = lobbies.Find(l => l.Id == lobbyId);
            if (lobby == null)
            {
                throw new LobbyServiceException(404, "No lobby has the id " + lobbyId + ".");
            }
            return lobby;
        }

        private static Player FindPlayer(Lobby lobby, string playerId)
        {
            Player player = lobby.Players.Find(p => p.Id == playerId);
            if (player == null)
            {
                throw new LobbyServiceException(404, "The player " + playerId + " is not in the lobby.");
            }
            return player;
        }


        private static string SignedInPlayerId()
        {
            if (!AuthenticationService.Instance.IsSignedIn)
            {
                throw new LobbyServiceException(401, "The player is not signed in.");
            }
            return AuthenticationService.Instance.PlayerId;
        }

    }
}

namespace Unity.Services.Lobbies.Http
{
    // Exists only so that the namespace Unity.Services.Lobbies.Http exists (src has a using of it).
    internal static class Placeholder
    {
    }
}
