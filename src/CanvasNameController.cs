/*
 * Runs the player-naming screen. On load it either skips or shows a bilingual info canvas,
 * depending on the flag at index 5 of CommonValues.bSceneInfoArray, and fills each name field's
 * placeholder from CommonValues.sPlayerNames. While that canvas is up, Update waits for any
 * player's button 0 through CirCl, then hides the canvas and sets the flag so later loads of the
 * scene skip it. InputGuidelines normalises typed text. ConfirmNames copies the fields back into
 * CommonValues and PlayerPrefs, and ClickBackButton does this before returning to the first scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CanvasNameController : MonoBehaviour
{
    public GameObject[] canvasObjectArray;
    public GameObject[] nameObjectArray;

    AudioManager audioManager;

    Color colorUnselected = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    Color colorSelected = new Color(0.4f, 0.4f, 0.4f, 0.8f);

    private void Awake()
    {
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();

        // The flag is a static member of CommonValues, so it survives scene loads. Once it is set,
        // the info canvas stays hidden for the rest of the run, and CirCl.uiControl is turned on
        // at once instead of waiting for the dismissing press.
        if (CommonValues.bSceneInfoArray[5])
        {
            CirCl.uiControl = true;

            for (int i = 0; i < canvasObjectArray.Length; i++)
            {
                canvasObjectArray[i].gameObject.SetActive(false);
            }
        }
        else
        {
            CirCl.uiControl = false;

            audioManager.playGameInfoApear();

            canvasObjectArray[0].transform.Find("Info").gameObject.GetComponent<Text>().text = "GIVE YOUR PLAYER A NAME";
            canvasObjectArray[1].transform.Find("Info").gameObject.GetComponent<Text>().text = "GEBE DEINEM SPIELER EINEN NAMEN";

            if (CommonValues.bPlayWithoutCircl)
            {
                canvasObjectArray[0].transform.Find("Confirm").gameObject.GetComponent<Text>().text = "TOUCH THE SCREEN TO CONTINUE";
                canvasObjectArray[1].transform.Find("Confirm").gameObject.GetComponent<Text>().text = "BERÜHRE DEN BILDSCHIRM FÜR WEITER";               
            }
            else
            {
                canvasObjectArray[0].transform.Find("Confirm").gameObject.GetComponent<Text>().text = "PRESS \"C\" TO CONTINUE";
                canvasObjectArray[1].transform.Find("Confirm").gameObject.GetComponent<Text>().text = "DRÜCKE \"C\" FÜR WEITER";
            }

            // Only one of the two canvases is activated: index 0 holds the English texts and index
            // 1 the German ones.
            if (!CommonValues.bGermanLanguage)
            {
                canvasObjectArray[0].gameObject.SetActive(true);                
            }
            else
            {
                canvasObjectArray[1].gameObject.SetActive(true);
            }
        }

        // Name field i is paired with entry i of sPlayerNames and PlayerParameterArray, so those
        // arrays need at least as many entries as nameObjectArray. When the entry at index 1 of
        // iPlayerModStateArray is nonzero, fields from index 4 upward are hidden, leaving the
        // first four.
        for (int i = 0; i < nameObjectArray.Length; i++)
        {
            nameObjectArray[i].transform.Find("Placeholder").GetComponent<Text>().text = CommonValues.sPlayerNames[i];

            if (CommonValues.iPlayerModStateArray[1] != 0 && i > 3)
            {
                nameObjectArray[i].SetActive(false);
            }
        }
    }

    private void Start()
    {
        if (!CommonValues.bMusicDeactive)
        {
            if (!audioManager.isPlayingAudio(0, audioManager.GameMenuMusic[0].name))
            {
                audioManager.stopAudio(0);
                audioManager.stopAudio(2);
                audioManager.playAudio(0, audioManager.GameMenuMusic[0], 0.15f, true); // Game Menu Track
            }
        }
    }

    private void Update()
    {
        if (!CommonValues.bSceneInfoArray[5] && !CommonValues.bPopUpActive)
        {
            for (int k = 0; k < CommonValues.MaxNumberOfPlayers; k++)
            {
                if (CirCl.GetButtonDown(k, 0))
                {
                    for (int i = 0; i < canvasObjectArray.Length; i++)
                    {
                        canvasObjectArray[i].gameObject.SetActive(false);
                    }

                    audioManager.playMaskDisapear();

                    CommonValues.bSceneInfoArray[5] = true;
                    CirCl.uiControl = true;
                }
            }
        }
    }

    public void InputGuidelines()
    {
        for (int i = 0; i < nameObjectArray.Length; i++)
        {
            string inputString = "";
            var input = nameObjectArray[i].GetComponent<InputField>().text;

            // Letters are upper-cased, whitespace is dropped and every other character is kept, so
            // "ab c-1" becomes "ABC-1".
            char[] chars = input.ToCharArray();

            for (int j = 0; j < chars.Length; j++)
            {
                if (char.IsLetter(chars[j]))
                {
                    inputString += char.ToUpper(chars[j]).ToString();
                }
                else if (!char.IsWhiteSpace(chars[j]))
                {
                    inputString += chars[j].ToString();
                }
            }

            nameObjectArray[i].GetComponent<InputField>().text = inputString;
        }
    }

    public void ConfirmNames()
    {
        string playerNames = "";

        for (int i = 0; i < nameObjectArray.Length; i++)
        {
            var placeholderName = nameObjectArray[i].transform.Find("Placeholder").GetComponent<Text>().text;
            var nameTextName = nameObjectArray[i].transform.Find("Text").GetComponent<Text>().text;

            // An empty text child means nothing was typed, so the placeholder, which was filled
            // with the stored name in Awake, is kept.
            if (nameTextName == "")
            {
                playerNames += placeholderName;
                CommonValues.sPlayerNames[i] = placeholderName;
                CommonValues.PlayerParameterArray[i].name = placeholderName;
            }
            else
            {
                playerNames += nameTextName;
                CommonValues.sPlayerNames[i] = nameTextName;
                CommonValues.PlayerParameterArray[i].name = nameTextName;
            }

            // Names are joined with commas and no trailing comma, for example "ANNA,BEN,CARL".
            // Hidden fields are still written.
            if (i < nameObjectArray.Length - 1)
            {
                playerNames += ",";
            }
        }

        PlayerPrefs.SetString("PlayerNames", playerNames);
    }

    public void ClickBackButton()
    {
        if (CommonValues.bSceneInfoArray[5] && !CommonValues.bPopUpActive)
        {
            ConfirmNames();
            SceneManager.LoadScene(CommonValues.sSceneArray[0]);
        }
    }
}
