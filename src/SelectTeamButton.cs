/*
 * Lets one seat in the team setup cycle through off and eight mode and team pairs, either by UI
 * click or by that seat's CirCl button 0. CirCl presses count only after the overlay is dismissed
 * and while no popup is open. Each step writes mode and team into the seat's PlayerParameterArray
 * entry, picked by the digit in the object's name, and updates the button sprite. In Awake and
 * after each change, SetOkButtonActive recounts players and teams and makes OK interactable only
 * when there is more than one team.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SelectTeamButton : MonoBehaviour
{
    public GameObject[] oPlayerModeArray;

    /// <summary>
    /// SelectCounter runs from 0 to 8 and is also the sprite index. Values 1 to 4 mean mode 1 with
    /// teams 1 to 4, values 5 to 8 mean mode 2 with teams 1 to 4, and the next step wraps to 0
    /// (mode 0, team 0). It starts at 0 on every Awake, whatever team is stored, so
    /// oPlayerModeArray needs at least nine sprites.
    /// </summary>
    private int SelectCounter;
    private int PlayerMode;
    private int PlayerTeam;
    private int PlayerIndex;
    private Image PlayerButtonImage;
    private GameObject OkButton;

    private void Awake()
    {
        if (CommonValues.iPlayerModStateArray[1] == 0)
        {
            CommonValues.MaxNumberOfPlayers = 8;
        }
        else
        {
            CommonValues.MaxNumberOfPlayers = 4;
        }
        foreach (char c in gameObject.name.ToCharArray())
        {
            if (char.IsDigit(c))
            {
                PlayerIndex = c - '0';
            }
        }
        OkButton = GameObject.Find("OkButton");
        PlayerButtonImage = gameObject.GetComponent<Image>();
        // Awake picks the sprite by the stored team (0 to 4), not by SelectCounter. So a seat
        // stored as mode 2, team 1 shows the mode 1, team 1 sprite until it is clicked.
        PlayerButtonImage.sprite = oPlayerModeArray[CommonValues.PlayerParameterArray[PlayerIndex - 1].team].GetComponent<Image>().sprite;
        // A seat without a team shows as off, and is off here.
        if (CommonValues.PlayerParameterArray[PlayerIndex - 1].team == 0)
        {
            CommonValues.PlayerParameterArray[PlayerIndex - 1].mode = 0;
        }
        PlayerMode = CommonValues.PlayerParameterArray[PlayerIndex - 1].mode;
        PlayerTeam = CommonValues.PlayerParameterArray[PlayerIndex - 1].team;
        SetOkButtonActive();
    }
    public void ClickButton()
    {
        if ((PlayerIndex - 1) < CommonValues.MaxNumberOfPlayers)
        {
            // Example: a seat at 0 clicked five times reaches 5, giving mode 2 and team 1. The
            // ninth click gives 9 and resets everything to 0.
            SelectCounter++;
            if (SelectCounter > 0 && SelectCounter <= 4)
            {
                PlayerMode = 1;
                PlayerTeam = SelectCounter;
            }
            else
            {
                if (SelectCounter > 4 && SelectCounter <= 8)
                {
                    PlayerMode = 2;
                    PlayerTeam = SelectCounter - 4;
                }
                else
                {
                    PlayerMode = 0;
                    PlayerTeam = 0;
                    SelectCounter = 0;
                }
            }

            // This runs after the wrap, so SelectCounter is always between 0 and 8 here.
            PlayerButtonImage.sprite = oPlayerModeArray[SelectCounter].GetComponent<Image>().sprite;
            CommonValues.PlayerParameterArray[PlayerIndex - 1].mode = PlayerMode;
            CommonValues.PlayerParameterArray[PlayerIndex - 1].team = PlayerTeam;
        }
        SetOkButtonActive();
    }
    private void Update()
    {
        if (CommonValues.bSceneInfoArray[3])
        {
            if (!CommonValues.bPopUpActive)
            {
                // CirCl.uiControl : touch inputs for players starting game will be ignored
                if (CirCl.GetButtonDown(PlayerIndex - 1, 0))
                {
                    if ((PlayerIndex - 1) < CommonValues.MaxNumberOfPlayers)
                    {
                        SelectCounter++;
                        if (SelectCounter > 0 && SelectCounter <= 4)
                        {
                            PlayerMode = 1;
                            PlayerTeam = SelectCounter;
                        }
                        else
                        {
                            if (SelectCounter > 4 && SelectCounter <= 8)
                            {
                                PlayerMode = 2;
                                PlayerTeam = SelectCounter - 4;
                            }
                            else
                            {
                                PlayerMode = 0;
                                PlayerTeam = 0;
                                SelectCounter = 0;
                            }
                        }

                        // As with a click, the sprite is indexed by SelectCounter.
                        PlayerButtonImage.sprite = oPlayerModeArray[SelectCounter].GetComponent<Image>().sprite;
                        CommonValues.PlayerParameterArray[PlayerIndex - 1].mode = PlayerMode;
                        CommonValues.PlayerParameterArray[PlayerIndex - 1].team = PlayerTeam;
                    }
                    SetOkButtonActive();
                }
            }
        }
    }
    private void SetOkButtonActive()
    {
        CommonMethods.countNumberOfPlayer();
        CommonMethods.countNumberOfTeams();

        // Only the team count decides whether OK is interactable; the player count taken above is
        // not tested here.
        if (CommonValues.NumberOfTeams > 1)
        {
            OkButton.GetComponent<Button>().interactable = true; OkButton.GetComponent<Button>().Select();
            OkButton.GetComponent<Button>().gameObject.SetActive(true);
        }
        else
        {
            if (CommonValues.NumberOfTeams <= 1)
            {
                OkButton.GetComponent<Button>().interactable = false;
            }
        }
    }
}
