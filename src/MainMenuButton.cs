/*
 * Sets the game state to MENU, then loads the first scene in CommonValues.sSceneArray.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuButton : MonoBehaviour
{
    public void ClickButton()
    {
        CommonValues.setGameState(CommonValues.State.MENU);
        SceneManager.LoadScene(CommonValues.sSceneArray[0]); // MainMenu
    } // ClickButton

}
