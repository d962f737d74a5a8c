using Complete;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The online circles: Circle1..Circle8 each join or create the lobby CIRCLE-n.</summary>
    public static void World()
    {
        CanvasWorldController world = Screen<CanvasWorldController>("CanvasWorld", c => c.ClickBackButton, false);
        world.canvasObjectArray = Overlays(world.transform);
        Numbered("Circle", 8, world.transform, world.ClickCirclButton);
    }

    /// <summary>A lobby: the slots Player1..Player8 show who is in it, the hint of how to play,
    /// the host's OK starts the match.</summary>
    public static void Lobby()
    {
        CanvasLobbyController lobby = Screen<CanvasLobbyController>("CanvasLobby", c => c.ClickBackButton);
        lobby.canvasObjectArray = Overlays(lobby.transform);
        lobby.okButton = lobby.transform.Find("OkButton").gameObject;
        lobby.okButton.GetComponent<Button>().onClick.AddListener(lobby.ClickOkButton);
        GameObject[] sprites = SpriteHolders("Off", "Player");
        lobby.selectLobbyButton = new SelectLobbyButton[8];
        int n = 0;
        Slots(lobby.gameObject, slot =>
        {
            SelectLobbyButton select = slot.AddComponent<SelectLobbyButton>();
            select.oPlayerModeArray = sprites;
            lobby.selectLobbyButton[n++] = select;
            return select.ClickButton;
        });
        Ui("SelectLobbyModeButton", lobby.transform).AddComponent<SelectLobbyModeButton>().modeArray = SpriteHolders("CirclMode", "TouchMode");
    }

    /// <summary>The online round: the round's objects with the World scripts; the players and
    /// Louise are network objects, spawned by the host.</summary>
    public static void WorldGame()
    {
        WorldCanvasGameController hud = Round<WorldLevelManager, WorldLouiseManager, WorldPlayerManager, WorldOrbitCameraSystem, WorldCanvasGameController, WorldCountdownController>();
        hud.timeText = Label("TimeText", hud.transform);
        hud.time2Text = Label("TimeText2", hud.transform);
        Obj("GameManager").AddComponent<WorldGameManager>().canvasController = hud;
        foreach (GameObject player in GameObject.Find("PlayerManager").GetComponent<WorldPlayerManager>().playerArray)
        {
            player.AddComponent<NetworkObject>();
            player.AddComponent<NetcodePlayer>();
        }
        foreach (GameObject louise in GameObject.Find("LouiseManager").GetComponent<WorldLouiseManager>().louiseArray)
        {
            louise.AddComponent<NetworkObject>();
        }
    }
}
