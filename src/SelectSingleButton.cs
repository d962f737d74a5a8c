/*
 * Lets one player seat cycle through the modes in oPlayerModeArray, either by UI click or by that
 * seat's CirCl button 0. The seat number comes from the object's name and picks the
 * PlayerParameterArray entry whose mode the button shows and writes. In Awake and after each
 * change, SetOkButtonActive recounts players and bots and makes the OK button interactable only
 * when there are at least two.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SelectSingleButton : MonoBehaviour
{
    public GameObject[] oPlayerModeArray;

    private int PlayerMode;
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
                // Only the last digit in the name counts: "Player3" gives seat 3 and array index
                // 2, while "Player12" would give seat 2.
                PlayerIndex = c - '0';
            }
        }
        OkButton = GameObject.Find("OkButton");
        PlayerButtonImage = gameObject.GetComponent<Image>();
        PlayerButtonImage.sprite = oPlayerModeArray[CommonValues.PlayerParameterArray[PlayerIndex-1].mode].GetComponent<Image>().sprite;
        PlayerMode = CommonValues.PlayerParameterArray[PlayerIndex - 1].mode;
        SetOkButtonActive();
    }
    public void ClickButton()
    {
        // Seats at or beyond MaxNumberOfPlayers cannot change. That limit is 4 or 8, set in Awake
        // from iPlayerModStateArray[1]. The OK state is refreshed either way.
        if ((PlayerIndex - 1) < CommonValues.MaxNumberOfPlayers)
        {
            PlayerMode++;
            // Wraps after the last sprite: with three sprites, mode 2 steps to 0.
            if (PlayerMode > oPlayerModeArray.Length - 1)
            {
                PlayerMode = 0;
            }

            PlayerButtonImage.sprite = oPlayerModeArray[PlayerMode].GetComponent<Image>().sprite;
            CommonValues.PlayerParameterArray[PlayerIndex-1].mode = PlayerMode;
        }
        SetOkButtonActive();
    }
    private void Update()
    {
        if (CirCl.GetButtonDown(PlayerIndex - 1, 0))
        {
            if ((PlayerIndex - 1) < CommonValues.MaxNumberOfPlayers)
            {
                PlayerMode++;
                if (PlayerMode > oPlayerModeArray.Length - 1)
                {
                    PlayerMode = 0;
                }

                PlayerButtonImage.sprite = oPlayerModeArray[PlayerMode].GetComponent<Image>().sprite;
                CommonValues.PlayerParameterArray[PlayerIndex - 1].mode = PlayerMode;
            }
            SetOkButtonActive();
        }
    }
    private void SetOkButtonActive()
    {
        CommonMethods.countNumberOfPlayer();
        if (CommonValues.NumberOfPlayers + CommonValues.NumberOfBots > 1)
        {
            OkButton.GetComponent<Button>().interactable = true; OkButton.GetComponent<Button>().Select();
            OkButton.GetComponent<Button>().gameObject.SetActive(true);
        }
        else
        {
            if (CommonValues.NumberOfPlayers + CommonValues.NumberOfBots <= 1)
            {
                OkButton.GetComponent<Button>().interactable = false;
            }
        }
    }
}
