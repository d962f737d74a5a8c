/*
 * Creates the players for the current match and, on a random timer, swaps the places of two living
 * players. Awake resets the shared per-player records in CommonValues and copies in colour, spawn
 * point and mode. Start then instantiates every player with a mode above zero and, in team mode,
 * counts team members and paints their arms. When the swap modifier at index 5 is 0, Update draws
 * two alive players and hands them to the changePlayerPosition coroutine. That coroutine clears
 * changePosition and restores PLAY when it finishes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

public class PlayerManager : MonoBehaviour
{
    public GameObject[] playerArray;
    public GameObject[] playerColorArray = new GameObject[CommonValues.MaxNumberOfPlayers];
    public Material[] playerMaterialArray = new Material[CommonValues.MaxNumberOfPlayers];
    public GameObject characterPanelObj;
    public Transform[] playerSpawnPointArray;
    /// <summary>
    /// Indexed by player slot, not by alive order. Slots whose mode is 0 are not filled by
    /// addActivePlayer.
    /// </summary>
    public GameObject[] activePlayerArray = new GameObject[CommonValues.MaxNumberOfPlayers];
    public Image damageImage;
    private CanvasScenelessController canvasScenelessController;
    public bool changePosition;
    /// <summary>
    /// Seconds until the first swap attempt. Later waits are drawn from 30, 60 or 90 s.
    /// </summary>
    float changePositionTime = 20.0f;
    Random randomGenerator = new Random();
    /// <summary>
    /// Child names under each player prefab that take the team material. Each must exist, with a
    /// HitArea child, in every prefab used in team mode.
    /// </summary>
    string[] teamColorObjects = new string[] {"ClassicArm", "FarmArm", "MedievalArm"};

    private void Awake()
    {
        canvasScenelessController = GameObject.Find("CanvasSceneless").gameObject.GetComponent<CanvasScenelessController>();
        for (int player = 0; player < CommonValues.MaxNumberOfPlayers; player++)
        {
            CommonValues.PlayerParameterArray[player].state = 0;
            // Team numbers are 1-based here, so team 1 resets TeamParameterArray[0]. The count is
            // rebuilt in addActivePlayer.
            if (CommonValues.PlayerParameterArray[player].team > 0)
            {
                CommonValues.TeamParameterArray[CommonValues.PlayerParameterArray[player].team-1].active_member = 0;
            }
            CommonValues.PlayerParameterArray[player].color_text = playerColorArray[player].GetComponent<Text>().text;
            CommonValues.PlayerParameterArray[player].color = playerColorArray[player].GetComponent<SpriteRenderer>().color;
            CommonValues.PlayerParameterArray[player].position = playerSpawnPointArray[player].transform;
            // Mode is copied from the buffer after the team reset above. addActivePlayer reads it
            // in Start to decide who spawns.
            CommonValues.PlayerParameterArray[player].mode = CommonValues.PlayerParameterArrayBuffer[player].mode;
        }
    }

    // Use this for initialization
    void Start()
    {
        addActivePlayer();
    }

    private void Update()
    {
        if (CommonValues.iPlayerModStateArray[5] == 0)
        {
            changePositionTime -= Time.deltaTime;
            if (changePositionTime <= 0)
            {
                float[] changePositionTimeArray = new float[3];
                changePositionTimeArray[0] = 30.0f;
                changePositionTimeArray[1] = 60.0f;
                changePositionTimeArray[2] = 90.0f;
                int changePositionTimeIndex = randomGenerator.Next(0, changePositionTimeArray.Length);
                changePositionTime = changePositionTimeArray[changePositionTimeIndex];
                // Both indices run over the alive list, from 0 to NumberOfActivePlayers minus 1.
                // With two alive players the draws differ half the time, and with one they are
                // always equal. A matching draw is dropped until the timer runs out again.
                int player1Index = randomGenerator.Next(0, CommonValues.NumberOfActivePlayers);
                int player2Index = randomGenerator.Next(0, CommonValues.NumberOfActivePlayers);

                // changePosition blocks a new swap for the coroutine's 6 s, and the game stays in
                // BREAK for that time. A draw outside PLAY (before the round starts or after it
                // ends) is dropped.
                if ((player1Index != player2Index) && !changePosition && CommonValues.getGameState() == CommonValues.State.PLAY)
                {
                    changePosition = true;
                    CommonValues.setGameState(CommonValues.State.BREAK);
                    StartCoroutine(changePlayerPosition(activePlayerArray[CommonValues.iPlayerIdAliveList[player1Index]], activePlayerArray[CommonValues.iPlayerIdAliveList[player2Index]]));
                    // notification message
                    lock(canvasScenelessController.popUpList)
                    {
                        CanvasScenelessController.popUpStruct popUpStructTemp = new CanvasScenelessController.popUpStruct();
                        popUpStructTemp.name = CommonValues.PlayerParameterArray[CommonValues.iPlayerIdAliveList[player1Index]].name;
                        popUpStructTemp.color = CommonValues.PlayerParameterArray[CommonValues.iPlayerIdAliveList[player1Index]].color;
                        popUpStructTemp.name2 = CommonValues.PlayerParameterArray[CommonValues.iPlayerIdAliveList[player2Index]].name;
                        popUpStructTemp.color2 = CommonValues.PlayerParameterArray[CommonValues.iPlayerIdAliveList[player2Index]].color;
                        popUpStructTemp.view = 0.0f;
                        // The message text follows bGermanLanguage, and both players' names and
                        // colours are stored with it.
                        if (CommonValues.bGermanLanguage)
                        {
                            popUpStructTemp.message = "WECHSELT DEN PLATZ !";
                        }
                        else
                        {
                            popUpStructTemp.message = "CHANGE THE PLACE !";
                        }
                        canvasScenelessController.popUpList.Add(popUpStructTemp);
                    }
                }
            }
        }
    }

    public void addActivePlayer()
    {
        for (int i = 0; i < CommonValues.MaxNumberOfPlayers; i++)
        {
            if (CommonValues.PlayerParameterArray[i].mode > 0)
            {
                CommonValues.PlayerParameterArray[i].state = 1;
                activePlayerArray[i] = Instantiate(playerArray[i], playerSpawnPointArray[i].position, playerSpawnPointArray[i].rotation, gameObject.transform);
                // In team mode (GameMode 2) the player's 1-based team selects both the member
                // counter and the material, so team 2 uses playerMaterialArray[1].
                if (CommonValues.GameMode == 2)
                {
                    CommonValues.TeamParameterArray[CommonValues.PlayerParameterArray[i].team-1].active_member += 1;
                    Material teamMaterial = playerMaterialArray[CommonValues.PlayerParameterArray[i].team - 1];
                    for (int iColorIndex = 0; iColorIndex < teamColorObjects.Length; iColorIndex++)
                    {
                        activePlayerArray[i].transform.Find(teamColorObjects[iColorIndex]).gameObject
                                            .GetComponent<MeshRenderer>().material = teamMaterial;
                        activePlayerArray[i].transform.Find(teamColorObjects[iColorIndex]).Find("HitArea").gameObject
                                            .GetComponent<MeshRenderer>().material = teamMaterial;
                    }
                }
            }
        }
    }

    public GameObject[] getActivePlayerArray()
    {
        return activePlayerArray;
    }

    /// <summary>
    /// Rounds each component to one decimal and returns true when the rounded vectors differ. For
    /// example, 1.04 and 0.96 both round to 1.0, so they count as matching and the result is false.
    /// </summary>
    bool matchTwoVectors(Vector3 transform1, Vector3 transform2)
    {
        // Round Vector3 to one decimal place
        Vector3 t1 = new Vector3(Mathf.Round(transform1.x * 10.0f) / 10.0f, Mathf.Round(transform1.y * 10.0f) / 10.0f, Mathf.Round(transform1.z * 10.0f) / 10.0f);
        Vector3 t2 = new Vector3(Mathf.Round(transform2.x * 10.0f) / 10.0f, Mathf.Round(transform2.y * 10.0f) / 10.0f, Mathf.Round(transform2.z * 10.0f) / 10.0f);

        if (t1 == t2)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    private IEnumerator changePlayerPosition(GameObject player1, GameObject player2)
    {
        // save PlayerID
        int p1id = player1.gameObject.GetComponent<Complete.PlayerMovement>().playerIdChanged;
        int p2id = player2.gameObject.GetComponent<Complete.PlayerMovement>().playerIdChanged;
        // change PlayerID
        player1.gameObject.GetComponent<Complete.PlayerMovement>().playerIdChanged = p2id;
        player2.gameObject.GetComponent<Complete.PlayerMovement>().playerIdChanged = p1id;

        // Both players are hidden and their poses recorded. After 3 s each takes the other's
        // position and rotation, and another 3 s passes before the flag clears and play resumes.
        player1.SetActive(false);
        player2.SetActive(false);
        Vector3 target_pos1 = player1.transform.position;
        Vector3 target_pos2 = player2.transform.position;
        Vector3 target_rot1 = player1.transform.eulerAngles;
        Vector3 target_rot2 = player2.transform.eulerAngles;
        yield return new WaitForSeconds(3.0f);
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
