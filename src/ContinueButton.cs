/*
 * Lets players go on to the next round and, once the round limit is reached, hands focus to the
 * main menu button.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ContinueButton : MonoBehaviour
{
    private GameObject MainMenuButton;

    private void Awake()
    {
        MainMenuButton = GameObject.Find("MainMenuButton");
    }

    private void Update()
    {
        // Runs every frame: with 3 of 3 rounds played, this button is disabled and the main menu
        // button is enabled, selected and activated.
        if (CommonValues.iNumberOfRounds >= CommonValues.iMaxNumberOfRounds)
        {
            gameObject.GetComponent<Button>().interactable = false;
            MainMenuButton.GetComponent<Button>().interactable = true;
            MainMenuButton.GetComponent<Button>().Select();
            MainMenuButton.GetComponent<Button>().gameObject.SetActive(true);
        }
    }

    public void ClickButton()
    {
        SceneManager.LoadScene(CommonValues.sSceneArray[10]);
    } // ClickButton

}
