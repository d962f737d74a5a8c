/*
 * Runs the world-selection screen: a one-time info panel, then circle buttons that each map to a
 * named online lobby. A circle click joins the digits of the button's name, stores the game choice
 * in CommonValues and starts a coroutine. The coroutine resets all player slots, joins lobby
 * "CIRCLE-<digits>" if the lobby list contains it and creates it otherwise. It then registers this
 * player and loads sSceneArray[16]. CommonValues.bSceneInfoArray[15] records whether the panel was
 * dismissed, and circle and back clicks are ignored until it is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CanvasWorldController : MonoBehaviour
{
    /// <summary>
    /// Element 0 is the English info panel and element 1 the German one; dismissal hides every
    /// element.
    /// </summary>
    public GameObject[] canvasObjectArray;

    private GameObject okButtonObj;
    private GameObject backButtonObj;

    private AudioManager audioManager;
    private NetcodeManager netcodeManager;
    private CanvasScenelessController canvasScenelessController;

    private Color colorSelected = new Color(0.3f, 0.6f, 0.6f, 1f);
    private Color colorUnselected = new Color(0.1f, 0.2f, 0.2f, 1f);
    private Color colorBlocked = new Color(0.1f, 0.1f, 0.1f, 1f);
    private Color colorUnavailable = new Color(0.1f, 0.1f, 0.1f, 1f);

    /// <summary>
    /// Set by the first accepted circle click and never cleared here, so later clicks cannot start
    /// a second lobby search while this controller exists.
    /// </summary>
    bool isCoroutineStarted = false;

    void Awake()
    {
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
        canvasScenelessController = GameObject.Find("CanvasSceneless").GetComponent<CanvasScenelessController>();
        netcodeManager = GameObject.Find("NetworkManager").GetComponent<NetcodeManager>();
        backButtonObj = GameObject.Find("BackButton");

        // If the panel was dismissed on an earlier visit, control goes straight to the devices and
        // every panel stays hidden.
        if (CommonValues.bSceneInfoArray[15])
        {
            CirCl.uiControl = true;
            for (int i = 0; i < canvasObjectArray.Length; i++)
            {
                canvasObjectArray[i].gameObject.SetActive(false);
            }
        }
        else
        {
            CirCl.uiControl = false;

            //Info
            audioManager.playGameInfoApear();
            canvasObjectArray[0].transform.Find("Info").gameObject.GetComponent<Text>().text = "SELECT A CIRCLE AND PLAY AGAINST PLAYERS AROUND THE WORLD";
            canvasObjectArray[1].transform.Find("Info").gameObject.GetComponent<Text>().text = "WÄHLE EINEN KREIS UND SPIELE GEGEN SPIELER AUS DER WELT";

            // BYPASS MODE
            if (CommonValues.bPlayWithoutCircl)
            {
                canvasObjectArray[0].transform.Find("Confirm").gameObject.GetComponent<Text>().text = "TOUCH THE SCREEN TO CONTINUE";
                canvasObjectArray[1].transform.Find("Confirm").gameObject.GetComponent<Text>().text = "BERÜHRE DEN BILDSCHIRM FÜR WEITER";
            }
            else
            {
                canvasObjectArray[0].transform.Find("Confirm").gameObject.GetComponent<Text>().text = "PRESS \"C\" TO CONTINUE";
                canvasObjectArray[1].transform.Find("Confirm").gameObject.GetComponent<Text>().text = "DRÜCKE \"C\" FÜR WEITER";
            }

            if (!CommonValues.bGermanLanguage)
            {
                canvasObjectArray[0].gameObject.SetActive(true);  // English
            }
            else
            {
                canvasObjectArray[1].gameObject.SetActive(true);  // German
            }
        }
    }

    private void Update()
    {
        //Show InfoPanels
        if (!CommonValues.bSceneInfoArray[15] && !CommonValues.bPopUpActive)
        {
            //  control press_key for enter CIRCL-devices
            for (int i = 0; i < CommonValues.MaxNumberOfPlayers; i++)
            {
                // Button 0 on any player device dismisses the panel and hands UI control to the
                // devices; this screen does not check for touches.
                if (CirCl.GetButtonDown(i, 0))
                {
                    for (int j = 0; j < canvasObjectArray.Length; j++)
                    {
                        canvasObjectArray[j].gameObject.SetActive(false);
                    }
                    audioManager.playMaskDisapear();
                    CommonValues.bSceneInfoArray[15] = true;
                    CirCl.uiControl = true;
                }
            }
        }
    }

    /// <summary>
    /// Restores every player slot to defaults, taking names from sPlayerNames. The index field is
    /// 1-based, so slot 0 gets index 1 and slot 3 gets index 4.
    /// </summary>
    public void ResetPlayerParameter()
    {
        int oPlayerIndex = 1;
        for (int i = 0; i < CommonValues.MaxNumberOfPlayers; i++)
        {
            CommonValues.PlayerParameterArray[i].name = CommonValues.sPlayerNames[i];
            CommonValues.PlayerParameterArray[i].index = oPlayerIndex;
            CommonValues.PlayerParameterArray[i].state = 0;
            CommonValues.PlayerParameterArray[i].score = 0;
            CommonValues.PlayerParameterArray[i].score_ranking = 0;
            CommonValues.PlayerParameterArray[i].death_ranking = 0;
            CommonValues.PlayerParameterArray[i].ranking_last_game = 0;
            CommonValues.PlayerParameterArray[i].mode = 0;
            CommonValues.PlayerParameterArray[i].team = 0;
            CommonValues.PlayerParameterArray[i].team_score = 0;
            CommonValues.PlayerParameterArray[i].team_ranking = 0;
            CommonValues.PlayerParameterArray[i].team_score_last_game = 0;
            CommonValues.PlayerParameterArray[i].team_ranking_last_game = 0;
            oPlayerIndex++;
        }
    }

    public void ClickBackButton()
    {
        // Needs only the info panel to be dismissed, then loads sSceneArray[0].
        if(CommonValues.bSceneInfoArray[15])
        {
            SceneManager.LoadScene(CommonValues.sSceneArray[0]);
        }
        
    }

    public void ClickCirclButton(GameObject button)
    {
        if (CommonValues.bSceneInfoArray[15] && !CommonValues.bPopUpActive)
        {
            // Every digit in the name is kept in order, so a button named "Circle12" gives "12",
            // which becomes iGameItem 12 and lobby name "CIRCLE-12".
            string oNumber = "";
            foreach (char c in button.name)
            {
                if (char.IsDigit(c))
                {
                    oNumber += c;
                }
            }
            
            CommonValues.sGameItem = "World";
            CommonValues.GameMode = 3;
            CommonValues.iGameItem = Convert.ToInt32(oNumber);
            if (CommonValues.bSceneInfoArray[15] && !isCoroutineStarted)
            {
                isCoroutineStarted = true;
                StartCoroutine(delayedSceneChange(oNumber));
            }
        }
    }

    IEnumerator delayedSceneChange(string item)
    {
        // Slots are reset before any lobby call; the only slot value changed afterwards is this
        // player's mode.
        ResetPlayerParameter();

        bool lobby_exist = false;
        netcodeManager.ListLobbies();

        // The half-second wait sits between requesting the list and reading netcodeLobbyList, so
        // the code reads whatever NetcodeManager holds at that moment.
        yield return new WaitForSeconds(.5f);

        // A lobby is joined only on an exact name match; null results or no match both lead to
        // creating it.
        if (netcodeManager.netcodeLobbyList.Results != null)
        {
            for (int i = 0; i < netcodeManager.netcodeLobbyList.Results.Count; i++)
            {
                if (netcodeManager.netcodeLobbyList.Results[i].Name == "CIRCLE-"+item)
                {
                    lobby_exist = true;
                }
            }
            if (lobby_exist)
            {
                netcodeManager.JoinLobbyByName("CIRCLE-" + item);
            }
            else 
            { 
                netcodeManager.CreateLobby("CIRCLE-" + item); 
            }
        } else
        {
            netcodeManager.CreateLobby("CIRCLE-" + item);
        }
        // A second half-second wait before player info is set and playerId is read.
        yield return new WaitForSeconds(.5f);

        netcodeManager.SetPlayerInfos(1, 0);

        // playerId is 1-based here: playerId 2 sets mode 1 on PlayerParameterArray[1].
        CommonValues.PlayerParameterArray[netcodeManager.playerId - 1].mode = 1;

        // Index 16 is the same slot the lobby controller uses in bSceneInfoArray.
        SceneManager.LoadScene(CommonValues.sSceneArray[16]);

    }
}
