/*
 * On click, loads scene sSceneArray[0], but only once bSceneInfoArray[2] is set and no popup is
 * open.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BackSingleButton : MonoBehaviour
{
    public void ClickButton()
    {
        if (CommonValues.bSceneInfoArray[2])
        {
            if (!CommonValues.bPopUpActive)
            {
                SceneManager.LoadScene(CommonValues.sSceneArray[0]);
            }
        }
    }
}
