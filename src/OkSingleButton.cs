/*
 * On click, once bSceneInfoArray[2] is set, no popup is open and players plus bots number at least
 * two, this records the current scene in sLastScene, sets GameMode 1, saves a copy of
 * PlayerParameterArray and loads sSceneArray[4].
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class OkSingleButton : MonoBehaviour
{
    public void ClickButton()
    {
        if (CommonValues.bSceneInfoArray[2])
        {
            if (!CommonValues.bPopUpActive)
            {
                if (CommonValues.NumberOfPlayers + CommonValues.NumberOfBots > 1)
                {
                    CommonValues.sLastScene = SceneManager.GetActiveScene().name;
                    CommonValues.GameMode = 1;
                    // save PlayerParameterArray in case the user returns from ValidationScene
                    CommonValues.PlayerParameterArrayBuffer = (CommonValues.sPlayer[])CommonValues.PlayerParameterArray.Clone();
                    SceneManager.LoadScene(CommonValues.sSceneArray[4]);
                }
            }
        }
    }
}
