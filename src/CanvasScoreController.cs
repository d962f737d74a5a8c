/*
 * Shows the round counter on the score screen. Awake caches the four texts and VictoryPanel, and
 * sets index 11 of CommonValues.bSceneInfoArray. Each frame after the panel has been hidden, it
 * makes sure the victory track is playing. While no popup is open, it writes the round count and
 * the localised label into the text pairs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CanvasScoreController : MonoBehaviour
{
    AudioManager audioManagerComp;

    Text RoundsText;
    Text RoundsText2;
    Text RoundsText3;
    Text RoundsText4;

    GameObject victoryPanel;

    private void Awake()
    {
        audioManagerComp = GameObject.Find("AudioManager").GetComponent<AudioManager>();
        RoundsText = GameObject.Find("RoundsText").GetComponent<Text>();
        RoundsText2 = GameObject.Find("RoundsText2").GetComponent<Text>();
        RoundsText3 = GameObject.Find("RoundsText3").GetComponent<Text>();
        RoundsText4 = GameObject.Find("RoundsText4").GetComponent<Text>();
        victoryPanel = GameObject.Find("VictoryPanel");

        CommonValues.bSceneInfoArray[11] = true;
    }

    private void Update()
    {
        if (!victoryPanel.activeSelf)
        {
            if (!CommonValues.bMusicDeactive)
            {
                // The popup flag is cleared only when the track is started here, so with music
                // deactivated this method never clears it.
                if (!audioManagerComp.isPlayingAudio(0, audioManagerComp.GameMenuMusic[2].name))
                {
                    CommonValues.bPopUpActive = false;
                    audioManagerComp.stopAudio(0);
                    audioManagerComp.stopAudio(2);
                    audioManagerComp.playAudio(0, audioManagerComp.GameMenuMusic[2], 1.0f, true); // Victory Track
                }
            }
        }

        if (CommonValues.bSceneInfoArray[11] && !CommonValues.bPopUpActive)
        {
            CirCl.uiControl = true;
            RoundsText.gameObject.SetActive(true);
            RoundsText2.gameObject.SetActive(true);
            RoundsText3.gameObject.SetActive(true);
            RoundsText4.gameObject.SetActive(true);
            // Both counters show rounds played over the limit, for example "2/3". The texts are
            // rewritten every frame.
            RoundsText.text = CommonValues.iNumberOfRounds.ToString() + "/" + CommonValues.iMaxNumberOfRounds.ToString();
            RoundsText3.text = CommonValues.iNumberOfRounds.ToString() + "/" + CommonValues.iMaxNumberOfRounds.ToString();

            if (!CommonValues.bGermanLanguage)
            {
                RoundsText2.text = "ROUND";
                RoundsText4.text = "ROUND";
            }
            else
            {
                RoundsText2.text = "RUNDE";
                RoundsText4.text = "RUNDE";
            }
        }
    }
}
