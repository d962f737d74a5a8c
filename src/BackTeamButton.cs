/*
 * On click, loads scene sSceneArray[0], but only once bSceneInfoArray[3] is set and no popup is
 * open.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BackTeamButton : MonoBehaviour
{
    public void ClickButton()
    {
        if (CommonValues.bSceneInfoArray[3])
        {
            if (!CommonValues.bPopUpActive)
            {
                SceneManager.LoadScene(CommonValues.sSceneArray[0]);
            }
        }
    }
}
