/*
 * Cycles one lobby slot button through its mode sprites and stores the chosen mode in the player
 * slot numbered by the digit in the object's name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SelectLobbyButton : MonoBehaviour
{
    public GameObject[] oPlayerModeArray;

    public Image PlayerButtonImage;

    public NetcodeManager netcodeManager;

    private int PlayerMode;
    private int PlayerIndex;

    void Awake()
    {
        foreach (char c in this.name.ToCharArray())
        {
            if (char.IsDigit(c))
            {
                // Each digit overwrites the one before, so "Player3" gives 3 but "Player12" gives
                // 2; the index is 1-based.
                PlayerIndex = c - '0';
            }
        }

        PlayerButtonImage = this.gameObject.GetComponent<Image>();

        netcodeManager = GameObject.Find("NetworkManager").GetComponent<NetcodeManager>();
    }

    public void ClickButton()
    {
        if(PlayerIndex - 1 < CommonValues.MaxNumberOfPlayers)
        {
            PlayerMode += 1;

            // Wraps around, so with three entries the mode goes 0, 1, 2, 0.
            if (PlayerMode > oPlayerModeArray.Length - 1)
            {
                PlayerMode = 0;
            }

            PlayerButtonImage.sprite = oPlayerModeArray[PlayerMode].GetComponent<Image>().sprite;

            CommonValues.PlayerParameterArray[PlayerIndex - 1].mode = PlayerMode;
        }
    }
}
