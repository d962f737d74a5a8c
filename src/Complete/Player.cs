/*
 * Sets up one player's visuals at start. Only the arm and base variants whose index equals
 * CommonValues.GameLevel stay active, and the name label takes the player's name and colour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Complete
{
    public class Player : MonoBehaviour
    {
        public GameObject[] playerArmArray;
        public GameObject[] playerBaseArray;
        public Text playerState;
        public int playerId = 1;

        // Start is called before the first frame update
        void Start()
        {
            for (int i = 0; i < playerArmArray.Length; i++)
            {
                if (i == CommonValues.GameLevel)
                {
                    playerArmArray[i].SetActive(true);
                    playerBaseArray[i].SetActive(true);
                }
                else
                {
                    playerArmArray[i].SetActive(false);
                    playerBaseArray[i].SetActive(false);
                }
            }

            playerState.text = CommonValues.PlayerParameterArray[playerId - 1].name;
            if (CommonValues.GameMode == 2)
            {
                // In team mode (GameMode 2) the colour comes from the player entry at index team -
                // 1, so every member of team 2 shows PlayerParameterArray[1]'s colour.
                playerState.color = CommonValues.PlayerParameterArray[CommonValues.PlayerParameterArray[playerId - 1].team - 1].color;
            }
            else
            {
                playerState.color = CommonValues.PlayerParameterArray[playerId - 1].color;
            }
        }
    }
}
