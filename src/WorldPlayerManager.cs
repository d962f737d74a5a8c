/*
 * Prepares player slots for the networked world scene. On the host, it spawns one networked player
 * for each lobby member whose Mode is "1", once all lobby players are connected. Awake copies
 * colors and spawn points into CommonValues.PlayerParameterArray. Update waits for the lobby and
 * connection counts to match, spawns once, then writes "Play" to the lobby. A coroutine swaps two
 * players' positions and rotations while both are hidden.
 */
using System; 
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Unity.Netcode;

public class WorldPlayerManager : NetworkBehaviour {

    private float changePositionTime = 20f;

    public GameObject[] playerArray;
    /// <summary>
    /// Awake reads entries 0 to MaxNumberOfPlayers - 1 of this array and of playerSpawnPointArray.
    /// </summary>
    public GameObject[] playerColorArray = new GameObject[CommonValues.MaxNumberOfPlayers];
    public Material[] playerMaterialArray = new Material[CommonValues.MaxNumberOfPlayers];
    public GameObject characterPanelObj;
    public Transform[] playerSpawnPointArray;
    public Image damageImage;

    public GameObject activePlayer;
    public bool changePosition;

    System.Random randomGenerator = new System.Random();
    private CanvasScenelessController canvasScenelessController;
    private NetcodeManager netcodeManager;
    bool createOnce = false;

    private string[] teamColorObjects = { "ClassicArm", "FarmArm", "MedievalArm" };

    private void Awake()
    {
        canvasScenelessController = GameObject.Find("CanvasSceneless").gameObject.GetComponent<CanvasScenelessController>();
        netcodeManager = GameObject.Find("NetworkManager").GetComponent<NetcodeManager>();

        for (int i = 0; i < CommonValues.MaxNumberOfPlayers; i++)
        {
            CommonValues.PlayerParameterArray[i].state = 0;

            // team is 1-based and 0 means no team, so team 2 clears TeamParameterArray[1].
            if (CommonValues.PlayerParameterArray[i].team > 0)
                CommonValues.TeamParameterArray[CommonValues.PlayerParameterArray[i].team - 1].active_member = 0;

            CommonValues.PlayerParameterArray[i].color_text = playerColorArray[i].GetComponent<Text>().text;
            CommonValues.PlayerParameterArray[i].color = playerColorArray[i].GetComponent<SpriteRenderer>().color;

            CommonValues.PlayerParameterArray[i].position = playerSpawnPointArray[i].transform;
        }
    }

    private void Update()
    {
        if (IsHost && !createOnce)
        {
            // Spawning waits until as many clients are connected as the lobby lists players;
            // createOnce then blocks any later spawn round.
            if (netcodeManager.netcodeLobby.Players.Count == NetworkManager.ConnectedClients.Count)
            {
                createOnce = true;
                addActivePlayer();
                netcodeManager.SetLobbyInfos("Play", "");
            }
        }
    }

    public void addActivePlayer()
    {
        // Index i must mean the same player in the lobby list, playerArray, playerSpawnPointArray
        // and ConnectedClientsIds, because the spawned object is handed to ConnectedClientsIds[i].
        for (int i = 0; i < netcodeManager.netcodeLobby.Players.Count; i++)
        {
            if (netcodeManager.netcodeLobby.Players[i].Data["Mode"].Value == "1")
            {
                netcodeManager.SetPlayerInfos(1,1);
                activePlayer = Instantiate(playerArray[i], playerSpawnPointArray[i].position, playerSpawnPointArray[i].rotation);
                activePlayer.GetComponent<NetworkObject>().SpawnWithOwnership(NetworkManager.ConnectedClientsIds[i]);
                Debug.Log(NetworkManager.ConnectedClientsIds[i]);
            }
        }
    }

    private bool matchTwoVectors(Vector3 transform1, Vector3 transform2)
    {
        // Components are rounded to one decimal before comparing, and the result is true when the
        // rounded vectors differ. For example, 1.04 and 0.96 both become 1.0 and give false, while
        // 1.06 becomes 1.1 and gives true.
        Vector3 vector1 = new Vector3((Mathf.Round(transform1.x * 10f) / 10f), (Mathf.Round(transform1.y * 10f) / 10f), (Mathf.Round(transform1.z * 10f) / 10f));
        Vector3 vector2 = new Vector3((Mathf.Round(transform2.x * 10f) / 10f), (Mathf.Round(transform2.y * 10f) / 10f), (Mathf.Round(transform2.z * 10f) / 10f));

        if (vector1 == vector2)
            return false;
        else
            return true;
    }

    IEnumerator changePlayerPosition(GameObject player1, GameObject player2)
    {
        player1.SetActive(false);
        player2.SetActive(false);

        // Position to Store
        Vector3 target_pos1 = player1.transform.position;
        Vector3 target_pos2 = player2.transform.position;
        Vector3 target_rot1 = player1.transform.eulerAngles;
        Vector3 target_rot2 = player2.transform.eulerAngles;

        yield return new WaitForSeconds(3.0f);

        // Both poses were stored before either is moved, so neither assignment reads an
        // overwritten value. The players stay hidden for three seconds, and after another three
        // seconds changePosition clears and the game state returns to PLAY.
        player1.transform.position = target_pos2;
        player1.transform.eulerAngles = target_rot2;
        player2.transform.position = target_pos1;
        player2.transform.eulerAngles = target_rot1;

        player1.SetActive(true);
        player2.SetActive(true);

        yield return new WaitForSeconds(3.0f);

        changePosition = false;
        CommonValues.setGameState(CommonValues.State.PLAY);
    }
}
