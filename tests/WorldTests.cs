using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Unity.Netcode;
using Unity.Services.Authentication;
using Unity.Services.Lobbies;
using Unity.Services.Lobbies.Models;
using Unity.Services.Relay;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Engine = StandIn.Engine;

/// <summary>
/// The online match through the host: World, Lobby and WorldGame as the lobby's host and as a
/// client of a lobby that another account, ANNA, holds (the test acts for her through the services).
/// </summary>
public class WorldTests : Game
{
    private const string Password = "Secret1!";

    private static NetcodeManager Netcode => NetworkManager.Singleton.GetComponent<NetcodeManager>();

    [Fact]
    public void HostCreatesTheLobbyPlaysAndRemovesIt()
    {
        // By touch: the owner's A and D keys swing and rest the player's arm.
        StartOnline(touch: true);
        CommonValues.iLouiseModStateArray[2] = 0; // the Louise mod "comes and goes", as if bought
        host.Load("World");
        Dismiss();
        // A second click while the first is at work makes no second lobby.
        Assert.True(host.Click("Circle3"));
        Assert.True(host.Click("Circle3"));
        host.Run(60);
        Assert.Equal("Lobby", Engine.ActiveSceneName);
        Netcode.ListLobbies();
        Assert.Single(Netcode.netcodeLobbyList.Results);
        Lobby lobby = Netcode.netcodeLobby;
        Assert.Equal("CIRCLE-3", lobby.Name);
        Assert.Equal("Player", GameObject.Find("Player1").GetComponent<Image>().sprite.name);
        Assert.Equal("DECIDE WITH THE \"OK-BUTTON\", WHEN THE GAME SHOULD START", host.TextOf("InfoPanelEnglish/Info"));
        host.Tap();
        Assert.True(host.Click("OkButton"));
        host.Run(2);

        Assert.Equal("WorldGame", Engine.ActiveSceneName);
        Assert.True(NetworkManager.Singleton.IsHost);
        Assert.Equal("Play", Netcode.netcodeLobby.Data["State"].Value);
        Assert.Equal(CommonValues.State.PLAY, CommonValues.getGameState());
        Transform arm = GameObject.Find("ClassicArm").transform;
        host.Key(KeyCode.A, true);
        host.Run(1);
        Assert.Equal(335f, arm.eulerAngles.x, 1);
        host.Key(KeyCode.A, false);
        host.Key(KeyCode.D, true);
        host.Run(1);
        Assert.Equal(5f, arm.eulerAngles.x, 1);
        host.Key(KeyCode.D, false);

        // Louise hides after 12 s and comes back with her sound 12 s later.
        AudioSource louiseSound = GameObject.Find("LouiseManager").GetComponent<AudioSource>();
        Assert.True(RunUntil(() => louiseSound.clip?.name == "LouiseAppear", 1300));

        host.Button(true, 1, "C");
        host.Button(true, 1, "Z");
        host.Run(150);
        Assert.Equal("World", Engine.ActiveSceneName);
        Assert.Equal(CommonValues.State.MENU, CommonValues.getGameState());
        Assert.False(NetworkManager.Singleton.IsHost);
        Assert.True(LobbyService.Instance.GetLobbyAsync(lobby.Id).IsFaulted);
        NoExceptions();
    }

    [Fact]
    public void ClientJoinsByNameAndStartsWhenTheHostOpensTheRelay()
    {
        StartOnline();
        string lobbyId = AnnasLobby("CIRCLE-2", 8);
        Join("Circle2");
        Assert.Equal("WAIT UNTIL THE GAME STARTS", host.TextOf("InfoPanelEnglish/Info"));
        Lobby lobby = LobbyOf(lobbyId);
        Assert.Equal(AuthenticationService.Instance.PlayerId, lobby.Players[1].Id);
        Assert.Equal("BEN", lobby.Players[1].Data["Name"].Value);
        Assert.Equal("1", lobby.Players[1].Data["Mode"].Value);
        Assert.Equal("Player", GameObject.Find("Player2").GetComponent<Image>().sprite.name);

        // The lobby's hint was not closed, so the round shows it.
        StartGame(lobbyId);
        Assert.Equal("PRESS \"C\" TO CONTINUE", host.TextOf("InfoPanelEnglish/Confirm"));
        SetLobby(lobbyId, "JoinRelay", AnnasRelayCode());
        Assert.True(RunUntil(() => NetworkManager.Singleton.IsClient, 300));
        Assert.False(NetworkManager.Singleton.IsHost);

        // ANNA deletes the lobby: the client's polls that find no lobby are logged.
        AsAnna(() => LobbyService.Instance.DeleteLobbyAsync(lobbyId).Wait());
        host.Run(300);
        NoExceptions();
    }

    [Fact]
    public void AFullLobbyAndAnUnknownRelayCodeAreLoggedAndAClientLeavesAndComesBack()
    {
        StartOnline();
        AnnasLobby("CIRCLE-1", 1);
        string lobbyId = AnnasLobby("CIRCLE-2", 8);

        // The join is refused and logged: an empty lobby screen, and back.
        Join("Circle1");
        Assert.Null(Netcode.netcodeLobby.Players);
        Dismiss();
        Assert.True(host.Click("BackButton"));
        Assert.Equal("World", Engine.ActiveSceneName);
        NoExceptions();

        // An unknown relay code is logged; a later poll joins the relay of the code that follows.
        Assert.True(host.Click("Circle2"));
        host.Run(60);
        StartGame(lobbyId);
        SetLobby(lobbyId, "JoinRelay", "NOCODE");
        host.Run(300);
        Assert.Equal("WorldGame", Engine.ActiveSceneName);
        Assert.False(NetworkManager.Singleton.IsClient);
        SetLobby(lobbyId, "JoinRelay", AnnasRelayCode());
        Assert.True(RunUntil(() => NetworkManager.Singleton.IsClient, 300));

        host.Button(true, 1, "C");
        host.Button(true, 1, "Z");
        host.Run(150);
        Assert.Equal("World", Engine.ActiveSceneName);
        Assert.Equal(CommonValues.State.MENU, CommonValues.getGameState());
        Assert.Null(Netcode.netcodeLobby);
        Assert.Single(LobbyOf(lobbyId).Players);

        // Back in the lobby for ANNA's next game, the client joins its relay too.
        host.Button(false, 1, "C");
        host.Button(false, 1, "Z");
        SetLobby(lobbyId, "JoinLobby", "0");
        Assert.True(host.Click("Circle2"));
        host.Run(60);
        StartGame(lobbyId);
        SetLobby(lobbyId, "JoinRelay", AnnasRelayCode());
        Assert.True(RunUntil(() => NetworkManager.Singleton.IsClient, 300));
        NoExceptions();
    }

    /// <summary>World, its overlay away, a click on the circle; the lobby screen opens.</summary>
    private void Join(string circle)
    {
        host.Load("World");
        Dismiss();
        Assert.True(host.Click(circle));
        host.Run(60);
        Assert.Equal("Lobby", Engine.ActiveSceneName);
    }

    /// <summary>ANNA starts the game; the client's polling sees it and loads WorldGame.</summary>
    private void StartGame(string lobbyId)
    {
        SetLobby(lobbyId, "StartGame", "0");
        Assert.True(RunUntil(() => Engine.ActiveSceneName == "WorldGame", 300));
    }

    private bool RunUntil(Func<bool> condition, int frames)
    {
        for (int i = 0; i < frames && !condition(); i++)
        {
            host.Run(1);
        }
        return condition();
    }

    /// <summary>ANNA's lobby, with her in mode 1, as the game makes one; returns its id.</summary>
    private static string AnnasLobby(string name, int maxPlayers)
    {
        string id = null;
        AsAnna(() => id = LobbyService.Instance.CreateLobbyAsync(name, maxPlayers, new CreateLobbyOptions
        {
            Player = new Player(data: new Dictionary<string, PlayerDataObject> { { "Mode", new PlayerDataObject(PlayerDataObject.VisibilityOptions.Member, "1") } }),
            Data = LobbyData("JoinLobby", "0")
        }).Result.Id);
        return id;
    }

    /// <summary>The join code of a relay allocation ANNA makes.</summary>
    private static string AnnasRelayCode()
    {
        string code = null;
        AsAnna(() => code = RelayService.Instance.GetJoinCodeAsync(RelayService.Instance.CreateAllocationAsync(8).Result.AllocationId).Result);
        return code;
    }

    private static Lobby LobbyOf(string lobbyId) => LobbyService.Instance.GetLobbyAsync(lobbyId).Result;

    private static void SetLobby(string lobbyId, string state, string key) =>
        AsAnna(() => LobbyService.Instance.UpdateLobbyAsync(lobbyId, new UpdateLobbyOptions { Data = LobbyData(state, key) }).Wait());

    private static Dictionary<string, DataObject> LobbyData(string state, string key) => new Dictionary<string, DataObject>
    {
        { "State", new DataObject(DataObject.VisibilityOptions.Public, state) },
        { "Key", new DataObject(DataObject.VisibilityOptions.Public, key) }
    };

    /// <summary>Acts as ANNA (signed up at her first turn), then signs the game's account back in.</summary>
    private static void AsAnna(Action act)
    {
        AuthenticationService auth = AuthenticationService.Instance;
        Task signIn = auth.SignInWithUsernamePasswordAsync("ANNA", Password);
        (signIn.IsFaulted ? auth.SignUpWithUsernamePasswordAsync("ANNA", Password) : signIn).Wait();
        act();
        auth.SignInWithUsernamePasswordAsync("BEN", Password).Wait();
    }
}
