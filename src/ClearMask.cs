using UnityEngine;

/// <summary>
/// On entering its animator state, hides VictoryPanel and shows the ranking entries. The panel must
/// still be active then, since GameObject.Find skips inactive objects.
/// </summary>
public class ClearMask : StateMachineBehaviour
{
    GameObject victoryPanelObj;
    AudioManager audioManagerComp;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        victoryPanelObj = GameObject.Find("VictoryPanel");
        audioManagerComp = GameObject.Find("AudioManager").GetComponent<AudioManager>();

        CommonValues.bSceneInfoArray[11] = true;
        victoryPanelObj.SetActive(false);
        foreach (GameObject entry in FindFirstObjectByType<ScoreManager2>().oActiveScoreArray)
        {
            if (entry != null)
            {
                entry.SetActive(true);
            }
        }
    }
}
