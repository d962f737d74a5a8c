/*
 * Shows the text and font size that WorldGameManager stores in CommonValues before loading the
 * scene, reading them once in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldCountdownController : MonoBehaviour
{
    float fStartTime = 6;

    private AudioManager audioManagerComp;

    private void Awake()
    {
        audioManagerComp = GameObject.Find("AudioManager").GetComponent<AudioManager>();

        GetComponent<Text>().text = CommonValues.sCanvasSuddenDeathText;
        GetComponent<Text>().fontSize = CommonValues.iCanvasSuddenDeathTextSize;
    }
}
