/*
 * Runs the garage hub screen: a once-only info mask, the menu music and garage ambience, and
 * buttons that open the three mod screens or go back. Awake prepares the mask and locks CirCl
 * navigation, Update lets any player dismiss it with button 0, and every navigation handler is
 * ignored until bSceneInfoArray[6] is set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CanvasGarageController : MonoBehaviour
{
    public GameObject[] canvasGameWheelArray;
    public GameObject[] canvasObjectArray;
    private GameObject okButtonObj;
    private GameObject backButtonObj;
    private AudioManager audioManager;

    private Color colorUnselected = new Color (1f, 1f, 1f, 1f);
    private Color colorSelected = new Color (0.2f, 0.2f, 0.2f, 0.8f);

    private void Awake()
    {
        this.audioManager = GameObject.Find ("AudioManager").GetComponent<AudioManager> ();
        this.okButtonObj = GameObject.Find ("OkButton");
        this.backButtonObj = GameObject.Find ("BackButton");
        //info mask
        if (!CommonValues.bSceneInfoArray [6])
        {
            // The mask text goes into both language panels, and only the panel for the current
            // language is activated.
            CirCl.uiControl = false;
            this.audioManager.playGameInfoApear ();
            this.canvasObjectArray [0].transform.Find ("Info").gameObject.GetComponent<Text> ().text = "MODIFY THE GAME THE WAY YOU ENJOY IT THE MOST";
            this.canvasObjectArray [1].transform.Find ("Info").gameObject.GetComponent<Text> ().text = "MODIFIZIERE DAS SPIEL SO WIE ES DIR AM MEISTEN SPAß MACHT";
            if (CommonValues.bPlayWithoutCircl) {
                this.canvasObjectArray [0].transform.Find ("Confirm").gameObject.GetComponent<Text> ().text = "TOUCH THE SCREEN TO CONTINUE";
                this.canvasObjectArray [1].transform.Find ("Confirm").gameObject.GetComponent<Text> ().text = "BERÜHRE DEN BILDSCHIRM FÜR WEITER";
            } else {
                this.canvasObjectArray [0].transform.Find ("Confirm").gameObject.GetComponent<Text> ().text = "PRESS \"C\" TO CONTINUE";
                this.canvasObjectArray [1].transform.Find ("Confirm").gameObject.GetComponent<Text> ().text = "DRÜCKE \"C\" FÜR WEITER";
            }
            if (!CommonValues.bGermanLanguage) {
                this.canvasObjectArray [0].gameObject.SetActive (true);
            } else {
                this.canvasObjectArray [1].gameObject.SetActive (true);
            }
        } else {
            CirCl.uiControl = true;
            for (int i = 0; i < this.canvasObjectArray.Length; i++) {
                this.canvasObjectArray [i].gameObject.SetActive (false);
            }
        }
    }

    void Start()
    {
        // When slot 0 is not already playing GameMenuMusic[1], slots 0 and 2 are stopped first
        // because playAudio leaves a busy source alone, then the menu track loops at 0.15 and the
        // ambience at 0.25; if the track is already playing, both continue without a restart.
        if(!CommonValues.bMusicDeactive && (!this.audioManager.isPlayingAudio (0, this.audioManager.GameMenuMusic [1].name))) {
            this.audioManager.stopAudio (0);
            this.audioManager.stopAudio (2);
            this.audioManager.playAudio (0, this.audioManager.GameMenuMusic [1], 0.15f, true);
            this.audioManager.playAudio (2, this.audioManager.GarageEnvironment, 0.25f, true);
        }
    }

    void Update()
    {
        // Every player index below MaxNumberOfPlayers is polled, and a button 0 press by any of
        // them clears the mask.
        if (!CommonValues.bSceneInfoArray [6] && !CommonValues.bPopUpActive) {
            for (int i = 0; i < CommonValues.MaxNumberOfPlayers; i++) {
                if (CirCl.GetButtonDown (i, 0)) {
                    for (int j = 0; j < this.canvasObjectArray.Length; j++) {
                        this.canvasObjectArray [j].gameObject.SetActive (false);
                    }
                    this.audioManager.playMaskDisapear ();
                    CommonValues.bSceneInfoArray [6] = true;
                    CirCl.uiControl = true;
                }
            }
        }
    }

    public void ClickBackButton()
    {
        if (CommonValues.bSceneInfoArray [6]) {
            // Scene indices: 0 for back, and 7, 8 and 9 for the game, Louise and player mod
            // screens; the game and Louise mod screens return here through index 6.
            SceneManager.LoadScene (CommonValues.sSceneArray [0]);
        }
    }

    public void ClickGameModsButton()
    {
        if (CommonValues.bSceneInfoArray [6]) {
            SceneManager.LoadScene (CommonValues.sSceneArray [7]);
        }
    }

    public void ClickLouiseModsButton()
    {
        if (CommonValues.bSceneInfoArray [6]) {
            SceneManager.LoadScene (CommonValues.sSceneArray [8]);
        }
    }

    public void ClickPlayerModsButton()
    {
        if (CommonValues.bSceneInfoArray [6]) {
            SceneManager.LoadScene (CommonValues.sSceneArray [9]);
        }
    }
}
