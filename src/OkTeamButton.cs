/*
 * On click, once bSceneInfoArray[3] is set, no popup is open and players plus bots number at least
 * two, this records the current scene in sLastScene, sets GameMode 2, saves a copy of
 * PlayerParameterArray and loads sSceneArray[4].
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class OkTeamButton : MonoBehaviour
{
    public void ClickButton()
    {
        if (CommonValues.bSceneInfoArray[3])
        {
            if (!CommonValues.bPopUpActive)
            {
                if (CommonValues.NumberOfPlayers + CommonValues.NumberOfBots > 1)
                {
                    CommonValues.sLastScene = SceneManager.GetActiveScene().name;
                    CommonValues.GameMode = 2;
                    // save PlayerParameterArray in case the user returns from ValidationScene
                    CommonValues.PlayerParameterArrayBuffer = (CommonValues.sPlayer[])CommonValues.PlayerParameterArray.Clone();
                    SceneManager.LoadScene(CommonValues.sSceneArray[4]);
                }
            }
        }
    }
}
