/*
 * Runs the online lobby screen. It shows a one-time info panel, mirrors each lobby player's mode
 * onto the matching slot button, and gives the lobby host an OK button that starts the game.
 * CommonValues.bSceneInfoArray[16] records whether the panel was dismissed: Awake reads it, Update
 * sets it, and both click handlers do nothing until it is set. The host's OK click writes
 * "StartGame" to the lobby through NetcodeManager. Every instance's Update polls the lobby's State
 * and loads sSceneArray[17] once it reads that value.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CanvasLobbyController : MonoBehaviour
{
    /// <summary>
    /// Awake and Update treat element 0 as the English panel and element 1 as the German one, and
    /// hide every element on dismissal.
    /// </summary>
    public GameObject[] canvasObjectArray;

    /// <summary>
    /// Update writes selectLobbyButton[i] for lobby player i, so this needs at least as many
    /// entries as the lobby has players.
    /// </summary>
    public SelectLobbyButton[] selectLobbyButton;

    public GameObject okButton;

    private AudioManager audioManager;
    private NetcodeManager netcodeManager;
    /// <summary>
    /// Set after the first Select on the host's OK button, so Update does not pull focus back to it
    /// on every frame.
    /// </summary>
    private bool okButtonSelected;

    void Awake()
    {
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
        netcodeManager = GameObject.Find("NetworkManager").GetComponent<NetcodeManager>();

        // If the panel was dismissed on an earlier visit, control goes straight to the devices and
        // every panel stays hidden.
        if (CommonValues.bSceneInfoArray[16])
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

            // Only the host of an existing lobby is told to use the OK button; everyone else gets
            // the waiting text, including when there is no lobby.
            if (netcodeManager.netcodeLobby != null && netcodeManager.isLobbyHost)
            {
                canvasObjectArray[0].transform.Find("Info").gameObject.GetComponent<Text>().text = "DECIDE WITH THE \"OK-BUTTON\", WHEN THE GAME SHOULD START";
                canvasObjectArray[1].transform.Find("Info").gameObject.GetComponent<Text>().text = "ENTSCHEIDE MIT DEM \"OK-BUTTON\", WANN DAS SPIEL LOSGEHEN SOLL";
            } else 
            {
                canvasObjectArray[0].transform.Find("Info").gameObject.GetComponent<Text>().text = "WAIT UNTIL THE GAME STARTS";
                canvasObjectArray[1].transform.Find("Info").gameObject.GetComponent<Text>().text = "WARTE BIS DAS SPIEL STARTET";
            }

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
        if (!CommonValues.bSceneInfoArray[16] && !CommonValues.bPopUpActive)
        {
            // BYPASS MODE
            if (UnityEngine.Input.touchCount > 0)
            {
                for (int y = 0; y < canvasObjectArray.Length; y++)
                {
                    canvasObjectArray[y].gameObject.SetActive(false);
                }
                audioManager.playMaskDisapear();
                CommonValues.bSceneInfoArray[16] = true;
            }

            //  control press_key for enter CIRCL-devices
            for (int i = 0; i < CommonValues.MaxNumberOfPlayers; i++)
            {
                // Button 0 on any player device dismisses the panel; with four slots, for example,
                // a press on device 2 is enough.
                if (CirCl.GetButtonDown(i, 0))
                {
                    for (int j = 0; j < canvasObjectArray.Length; j++)
                    {
                        canvasObjectArray[j].gameObject.SetActive(false);
                    }
                    audioManager.playMaskDisapear();
                    CommonValues.bSceneInfoArray[16] = true;
                    CirCl.uiControl = true;
                }
            }
        }

        // Each nested check guards the next lookup, so a missing lobby, player list or player data
        // is skipped. Lobby player i with Mode "1" gets the mode-1 sprite on slot button i;
        // nothing here switches a slot back.
        if (netcodeManager.netcodeLobby != null)
            if (netcodeManager.netcodeLobby.Players != null)
                for (int i = 0; i < netcodeManager.netcodeLobby.Players.Count; i++)
                    if (netcodeManager.netcodeLobby.Players[i].Data != null)
                        if (netcodeManager.netcodeLobby.Players[i].Data["Mode"].Value == "1")
                            selectLobbyButton[i].PlayerButtonImage.sprite = selectLobbyButton[i].oPlayerModeArray[1].GetComponent<Image>().sprite;

        // Runs every frame, so the host's OK button is kept enabled regardless of the player
        // count; it is selected once, so that focus can move on to other buttons.
        if (netcodeManager.netcodeLobby != null)
            if (netcodeManager.isLobbyHost)
            {
                okButton.GetComponent<Button>().interactable = true;
                if (!okButtonSelected)
                {
                    okButton.GetComponent<Button>().Select();
                    okButtonSelected = true;
                }
                okButton.GetComponent<Button>().gameObject.SetActive(true);
            }

        // Runs every frame on host and clients alike; once Data is non-null it must contain a
        // "State" entry.
        if (netcodeManager.netcodeLobby != null)
            if (netcodeManager.netcodeLobby.Data != null)
                if (netcodeManager.netcodeLobby.Data["State"].Value == "StartGame")
                    SceneManager.LoadScene(CommonValues.sSceneArray[17]);
    }

    // ---------------------- Back button -------------------- //
    public void ClickBackButton()
    {
        // The host removes the lobby for everyone, while any other player only leaves it; both
        // then load sSceneArray[15].
        if (CommonValues.bSceneInfoArray[16] && !CommonValues.bPopUpActive)
        {
            if (netcodeManager.isLobbyHost)
            {
                netcodeManager.RemoveLobby();
            } else
            {
                netcodeManager.LeaveLobby();
            }

            SceneManager.LoadScene(CommonValues.sSceneArray[15]);
        }
    }

    // ---------------------- Ok button -------------------- //
    public void ClickOkButton()
    {
        // Only the host acts: it fetches the lobby info first, then sets the state that Update on
        // every instance watches.
        if (CommonValues.bSceneInfoArray[16] && !CommonValues.bPopUpActive && CommonValues.NumberOfPlayers + CommonValues.NumberOfBots >= 0)
        {
            if (netcodeManager.isLobbyHost)
            {
                netcodeManager.GetLobbyInfos();
                netcodeManager.SetLobbyInfos("StartGame", "");
            }
        }
    }

    /// <summary>
    /// Recounts players and bots first, then enables and focuses the OK button when there is at
    /// least one participant. With zero participants, the button's visibility is left as it was but
    /// it is made non-interactable.
    /// </summary>
    private void SetOkButtonActive()
    {
        CommonMethods.countNumberOfPlayer();

        if (CommonValues.NumberOfPlayers + CommonValues.NumberOfBots >= 1)
        {
            okButton.GetComponent<Button>().interactable = true;
            okButton.GetComponent<Button>().Select();
            okButton.GetComponent<Button>().gameObject.SetActive(true);
        }
        else
        {
            if (CommonValues.NumberOfPlayers + CommonValues.NumberOfBots < 1)
            {
                okButton.GetComponent<Button>().interactable = false;
            }
        }
    }
}
