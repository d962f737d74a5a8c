/*
 * Spawns the arcade players and, during play, now and then swaps the places of two players from
 * CommonValues.iPlayerIdAliveList. Awake copies each slot's color and spawn transform into
 * CommonValues.PlayerParameterArray and zeroes player states and the active_member of each team in
 * use. Start then instantiates a player for every slot whose mode is above 0 and recounts team
 * members, so it depends on Awake having run first. Update runs a timer that, on expiry, puts the
 * game into BREAK and starts a coroutine that hides, swaps and re-shows two players, then restores
 * PLAY; the changePosition flag shared by both keeps a second swap from starting meanwhile.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ArcadePlayerManager : MonoBehaviour
{
	public GameObject[] playerArray = new GameObject[CommonValues.MaxNumberOfPlayers];
    public GameObject characterPanelObj;
    public Transform[] playerSpawnPointArray = new Transform[CommonValues.MaxNumberOfPlayers];
    public Image damageImage;
    [SerializeField] public GameObject[] playerColorArray = new GameObject[CommonValues.MaxNumberOfPlayers];
    [SerializeField] public Material[] playerMaterialArray = new Material[CommonValues.MaxNumberOfPlayers];
    /// <summary>
    /// Indexed by player slot, not by alive order; addActivePlayer fills only the slots whose mode
    /// is above 0.
    /// </summary>
    [SerializeField] public GameObject[] activePlayerArray = new GameObject[CommonValues.MaxNumberOfPlayers];
    /// <summary>
    /// Set in Update and cleared only at the end of changePlayerPosition.
    /// </summary>
    public bool changePosition = false;

    private CanvasScenelessController canvasScenelessController;
    /// <summary>
    /// Seconds until the next swap attempt; the first try comes 20 s after load, later ones 30, 60
    /// or 90 s apart.
    /// </summary>
    private float changePositionTime = 20;
    private System.Random randomGenerator = new System.Random();
     /// <summary>
     /// Names of children of each player instance whose MeshRenderer, and that of their HitArea
     /// child, get the team material in addActivePlayer.
     /// </summary>
     private string[] teamColorObjects = new string[] { "ClassicArm", "FarmArm", "MedievalArm" };
	// Use this for initialization
	void Awake ()
	{
        canvasScenelessController = GameObject.Find("CanvasSceneless").gameObject.GetComponent<CanvasScenelessController>();

		for (int i = 0; i < CommonValues.MaxNumberOfPlayers; i++)
		{
            // Zeroing state here lets addActivePlayer mark only spawned players with 1, and
            // resetting active_member before Start makes its increments count from zero; team t
            // uses TeamParameterArray[t - 1].
            CommonValues.PlayerParameterArray[i].state = 0;
            if (CommonValues.PlayerParameterArray[i].team > 0)
            {
                CommonValues.TeamParameterArray[CommonValues.PlayerParameterArray[i].team - 1].active_member = 0;
            }
            // Slot i of playerColorArray must carry both a Text and a SpriteRenderer, as the color
            // label and the color are read from them.
            CommonValues.PlayerParameterArray[i].color_text = playerColorArray[i].GetComponent<Text>().text; //color
            CommonValues.PlayerParameterArray[i].color = playerColorArray[i].GetComponent<SpriteRenderer>().color;
            CommonValues.PlayerParameterArray[i].position = playerSpawnPointArray[i].transform;
		}
	}

    void Start()
    {
        addActivePlayer();

    }
  
    void Update()
    {

        // The timer runs, and swaps can happen, only while CommonValues.iPlayerModStateArray[5] is
        // 0; otherwise it is frozen.
        if (CommonValues.iPlayerModStateArray[5] == 0)
        {
            changePositionTime -= Time.deltaTime;
            if (changePositionTime <= 0)
            {
                float[] times = new float[3] { 30.0f, 60.0f, 90.0f };
                // Next has an exclusive upper bound, so idx is 0, 1 or 2.
                int idx = randomGenerator.Next(0, (times.Length));
                changePositionTime = times[idx];
                // Both draws are positions in the alive list, turned into slot numbers through
                // iPlayerIdAliveList below; with fewer than two active players the draws are
                // always equal and no swap starts.
                int iP1 = randomGenerator.Next(0, CommonValues.NumberOfActivePlayers);
                int iP2 = randomGenerator.Next(0, CommonValues.NumberOfActivePlayers);
                // A draw of the same player, one made while a swap is still running, or one made
                // outside PLAY, is dropped. The timer has already been reset, so the next try
                // waits a full new interval.
                if ((iP1 != iP2) && !changePosition && CommonValues.getGameState() == CommonValues.State.PLAY)
                {
                    
                    changePosition = true;
                    // BREAK is set before the coroutine starts; the coroutine sets PLAY again when
                    // it ends.
                    CommonValues.setGameState(CommonValues.State.BREAK);
                    StartCoroutine(changePlayerPosition(activePlayerArray[CommonValues.iPlayerIdAliveList[iP1]], activePlayerArray[CommonValues.iPlayerIdAliveList[iP2]]));
                    // Queues a white notice such as "A & B" with the message in German or English
                    // by CommonValues.bGermanLanguage; the list is locked while it is changed.
                    lock(canvasScenelessController.popUpList)
                    { 
                        CanvasScenelessController.popUpStruct item = new CanvasScenelessController.popUpStruct();
                        item.color = Color.white;
                        item.name = CommonValues.PlayerParameterArray[CommonValues.iPlayerIdAliveList[iP1]].name + " & " + CommonValues.PlayerParameterArray[CommonValues.iPlayerIdAliveList[iP2]].name;
                        item.view = 0;
                        if (CommonValues.bGermanLanguage)
                        {
                            item.message = "WECHSELT DEN PLATZ !";
                        }
                        else
                        {
                            item.message = "CHANGE THE PLACE !";
                        }
                        canvasScenelessController.popUpList.Add(item);
                    }
                }

            }
        }


    }
    // Spawn active players
    public void addActivePlayer()
    {
        for (int i = 0; i < CommonValues.MaxNumberOfPlayers; i++)
        {

            // The instance becomes a child of this object at the slot's spawn position and
            // rotation.
            if (CommonValues.PlayerParameterArray[i].mode > 0)
            {
                CommonValues.PlayerParameterArray[i].state = 1;
                activePlayerArray[i] = Instantiate(playerArray[i], playerSpawnPointArray[i].position, playerSpawnPointArray[i].rotation, gameObject.transform);
                // In GameMode 2 each spawned player raises its team's active_member and gets the
                // team material; team must then be at least 1, since team t maps to index t - 1.
                if (CommonValues.GameMode == 2)
                {
                    CommonValues.TeamParameterArray[CommonValues.PlayerParameterArray[i].team - 1].active_member++;
                    Material material = playerMaterialArray[CommonValues.PlayerParameterArray[i].team - 1];
                    for (int ii = 0; ii < teamColorObjects.Length; ii++)
                    {
                        // Transform.Find with a plain name searches direct children only, so each
                        // name must be an immediate child of the instance root and have a HitArea
                        // child.
                        activePlayerArray[i].transform.Find(teamColorObjects[ii]).gameObject.GetComponent<MeshRenderer>().material = material;
                        activePlayerArray[i].transform.Find(teamColorObjects[ii]).Find("HitArea").gameObject.GetComponent<MeshRenderer>().material = material;
                    }
                }
			}

		}
    }
    public GameObject[] getActivePlayerArray()
    {
        // Returns the array itself, so callers see later spawns.
        return activePlayerArray;
    }
    /// <summary>
    /// Rounds each component to one decimal and returns true when the results differ, false when
    /// equal; e.g. (1.04, 0, 0) and (0.96, 0, 0) both become (1.0, 0, 0), giving false.
    /// </summary>
    bool matchTwoVectors(Vector3 transform1, Vector3 transform2)
    {
        // Rounding value
        Vector3 v1 = new Vector3((Mathf.Round(transform1.x * 10)) / 10, (Mathf.Round(transform1.y * 10)) / 10, (Mathf.Round(transform1.z * 10)) / 10);
        Vector3 v2 = new Vector3((Mathf.Round(transform2.x * 10)) / 10, (Mathf.Round(transform2.y * 10)) / 10, (Mathf.Round(transform2.z * 10)) / 10);

        if (v1 == v2)
        {
            return false;
        }

        return true;
    }

    // Coroutine inverse the position of the players
    private IEnumerator changePlayerPosition(GameObject player1, GameObject player2)
    {
        // Both players are hidden and their poses captured first, so after the 3 s wait each takes
        // the other's captured position and Euler angles.
        player1.SetActive(false);
        player2.SetActive(false);
        Vector3 target_pos1 = player1.transform.position;
        Vector3 target_pos2 = player2.transform.position;
        Vector3 target_rot1 = player1.transform.eulerAngles;
        Vector3 target_rot2 = player2.transform.eulerAngles;
        yield return new WaitForSeconds(3f); // Time to hide
        player1.transform.position = target_pos2;
        player1.transform.eulerAngles = target_rot2;
        player2.transform.position = target_pos1;
        player2.transform.eulerAngles = target_rot1;
        // The players reappear in swapped places; the flag and PLAY come back only after another 3
        // s, about 6 s after the swap began.
        player1.SetActive(true);
        player2.SetActive(true);
        yield return new WaitForSeconds(3f); // Time to show
        changePosition = false;
        CommonValues.setGameState(CommonValues.State.PLAY);
    }
}
