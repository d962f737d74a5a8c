/*
 * Builds the score list shown after a round from the shared player data in CommonValues. Start
 * reads GameMode to pick either individual ranking and score (mode 1) or team ranking and team
 * score (mode 2). For each active player it instantiates one entry from the first prefab, places
 * the entries at the spawn points in ranking order, colours and labels them, and then hides every
 * entry it created. Update lets any player's C button turn the whole list object found in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager2 : MonoBehaviour
{
    public GameObject oPopUpBackground;
    public Transform[] oPlayerScoreSpawnPointArray;
    public GameObject[] oPlayerScore;
    private GameObject oPlayerScoreListObj;
    /// <summary>
    /// Indexed by player slot, not by list position, so slot l holds that player's entry, or null
    /// when the player is not in the game.
    /// </summary>
    public GameObject[] oActiveScoreArray = new GameObject[CommonValues.MaxNumberOfPlayers];

    private void Awake()
    {
        oPlayerScoreListObj = GameObject.Find("PlayerScoreList");
    }

    private void Start()
    {
        // Next free spawn point. It advances only when an entry is placed, so entries fill
        // consecutive spawn points whichever slots are active.
        int iCount = 0;

        if (CommonValues.GameMode == 1) // PLAYER MODE
        {
            
            // The outer loop walks ranks upward and the inner loop finds the players with that
            // rank, which sorts the entries by rank; equal ranks keep slot order. Example: slots
            // 0, 1 and 2 ranked 2, 1 and 1 go to spawn points 2, 0 and 1.
            for (int i = 0; i <= oPlayerScoreSpawnPointArray.Length; i++) 
            {
                for (int l = 0; l < CommonValues.MaxNumberOfPlayers; l++) 
                {
                    if (CommonValues.PlayerParameterArray[l].mode > 0)  // check if player is in the game
                    {
                        if (CommonValues.PlayerParameterArray[l].score_ranking == i)
                        {
                            oActiveScoreArray[l] = Instantiate(this.oPlayerScore[0], oPlayerScoreSpawnPointArray[iCount]);
                            // SetParent with worldPositionStays false keeps the prefab's local
                            // layout relative to the spawn point.
                            oActiveScoreArray[l].transform.SetParent(oPlayerScoreSpawnPointArray[iCount], false);
                            oActiveScoreArray[l].name = "PlayerScore" + i;
                            iCount++;

                            GameObject oPlayerName = oActiveScoreArray[l].transform.Find("PlayerText").gameObject;
                            GameObject oPlayerScore = oActiveScoreArray[l].transform.Find("PlayerScore").gameObject;
                            oPlayerName.GetComponent<Text>().color = CommonValues.PlayerParameterArray[l].color;
                            oPlayerScore.GetComponent<Text>().color = CommonValues.PlayerParameterArray[l].color;
                            // The label reads as the rank, a dot and the player name, for example
                            // "1. " followed by the name.
                            oPlayerName.GetComponent<Text>().text = CommonValues.PlayerParameterArray[l].score_ranking.ToString() + ". " + CommonValues.PlayerParameterArray[l].name;
                            if (!CommonValues.bGermanLanguage)
                            {
                                oPlayerScore.GetComponent<Text>().text = "SCORE: " + CommonValues.PlayerParameterArray[l].score;
                            }
                            else
                            {
                                oPlayerScore.GetComponent<Text>().text = "PUNKTE: " + CommonValues.PlayerParameterArray[l].score;
                            }
                        }
                    }
                }
            }

        }
        else if(CommonValues.GameMode == 2)     // TEAM MODE
        {
            for (int i = 0; i <= oPlayerScoreSpawnPointArray.Length; i++)
            {
                for (int l = 0; l < CommonValues.MaxNumberOfPlayers; l++)
                {
                    if (CommonValues.PlayerParameterArray[l].mode > 0 && CommonValues.PlayerParameterArray[l].team_ranking == i)
                    {
                        // Team ids are treated as 1-based here: team 1 takes the colour of player
                        // slot 0, team 2 the colour of slot 1, and so on.
                        int iTeamId = CommonValues.PlayerParameterArray[l].team;

                        oActiveScoreArray[l] = Instantiate(this.oPlayerScore[0], oPlayerScoreSpawnPointArray[iCount]);
                        oActiveScoreArray[l].transform.SetParent(oPlayerScoreSpawnPointArray[iCount], false);
                        iCount++;

                        GameObject oPlayerName = oActiveScoreArray[l].transform.Find("PlayerText").gameObject;
                        GameObject oPlayerScore = oActiveScoreArray[l].transform.Find("PlayerScore").gameObject;
                        oPlayerName.GetComponent<Text>().color = CommonValues.PlayerParameterArray[iTeamId-1].color;
                        oPlayerScore.GetComponent<Text>().color = CommonValues.PlayerParameterArray[iTeamId-1].color;
                        oActiveScoreArray[l].name = "PlayerScore" + i;
                        // The rank shown is the team rank and the score is the team total, but the
                        // name is still the individual player's, so team-mates show the same rank
                        // and score.
                        oPlayerName.GetComponent<Text>().text = CommonValues.PlayerParameterArray[l].team_ranking.ToString() + ". " + CommonValues.PlayerParameterArray[l].name;
                        if (!CommonValues.bGermanLanguage)
                        {
                            oPlayerScore.GetComponent<Text>().text = "SCORE: " + CommonValues.PlayerParameterArray[l].team_score;
                        }
                        else
                        {
                            oPlayerScore.GetComponent<Text>().text = "PUNKTE: " + CommonValues.PlayerParameterArray[l].team_score;
                        }
                    }
                }
            }
        }

        // Every created entry starts hidden; ClearMask shows them with the victory panel gone.
        for (int i = 0; i < oActiveScoreArray.Length; i++)
        {
            if (oActiveScoreArray[i] != null)
            {
                oActiveScoreArray[i].gameObject.SetActive(false);
            }
        }
    }

    // Update is called once per frame
    private void Update()
    {
        for (int i = 0; i < CommonValues.MaxNumberOfPlayers; i++)
        {
            if (CirCl.GetButtonDown(i, (int)CirCl.ButtonName.ButtonC))
            {
                // Rotate is relative, so each press adds that player's viewpoint angle to the
                // current rotation; pressing again keeps turning the list rather than resetting
                // it.
                oPlayerScoreListObj.transform.GetComponent<RectTransform>().Rotate(new Vector3(0, 0, CommonValues.fPlayerViewpointArray[i]));
            }
        }
    }
}
