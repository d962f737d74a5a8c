/*
 * Drives the level-modification screen: a once-only info mask, buttons named GameMod1 to GameModN
 * coloured from CommonValues.iLevelModStateArray, and a back button. Awake sets up the mask and
 * locks CirCl navigation, Update waits for any player to press button 0 to clear it, and Start
 * paints each button from its stored state. A click toggles a mod between selected (0) and
 * unselected (1), keeping sLevelModList in step, or opens the purchase popup of
 * CanvasScenelessController for a locked mod (2). All of this state lives in static CommonValues
 * fields, so it carries over between scenes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CanvasGameModsController : MonoBehaviour
{
    public GameObject[] canvasGameWheelArray;
    public GameObject[] canvasObjectArray;
    private GameObject okButtonObj;
    private GameObject backButtonObj;
    private AudioManager audioManager;
    private CanvasScenelessController canvasScenelessController;

    /// <summary>
    /// Blocked and unavailable share one colour; only the interactable flag set in Start tells them
    /// apart.
    /// </summary>
    private Color colorSelected = new Color (0.3f, 0.6f, 0.6f, 1f);
    private Color colorUnselected = new Color (0.2f, 0.3f, 0.3f, 1f);
    private Color colorBlocked = new Color (0.1f, 0.1f, 0.1f, 1f);
    private Color colorUnavailable = new Color (0.1f, 0.1f, 0.1f, 1f);

    /*=============== private functions ===============*/

    void Awake()
    {
        // Both objects are looked up by name, so the AudioManager and a CanvasSceneless object
        // must exist when this scene loads.
        audioManager = GameObject.Find ("AudioManager").GetComponent<AudioManager> ();
        canvasScenelessController = GameObject.Find ("CanvasSceneless").GetComponent<CanvasScenelessController> ();
        okButtonObj = GameObject.Find ("OkButton");
        backButtonObj = GameObject.Find ("BackButton");
        //info mask
        if (!CommonValues.bSceneInfoArray [7])
        {
            // bSceneInfoArray[7] records whether this screen's info mask was dismissed; until then
            // CirCl.uiControl is off so menu navigation is locked, both language panels get their
            // text, and only the one matching bGermanLanguage is shown.
            CirCl.uiControl = false;
            audioManager.playGameInfoApear ();
            this.canvasObjectArray [0].transform.Find ("Info").gameObject.GetComponent<Text> ().text = "MODIFY THE LEVELS TO BRING MORE LIFE INTO THE GAME";
            this.canvasObjectArray [1].transform.Find ("Info").gameObject.GetComponent<Text> ().text = "MODIFIZIERE DIE WELTEN UM MEHR LEBEN INS SPIEL ZU BRINGEN";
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
            // On later visits every panel is hidden and navigation goes straight to the buttons.
            for (int i = 0; i < this.canvasObjectArray.Length; i++) {
                this.canvasObjectArray [i].gameObject.SetActive (false);
            }
        }
    }

    void Start()
    {
        //GameModSelection
        for (int i = 1; i <= CommonValues.iMaxNumberOfGameMods; i++) {
            // Buttons are found by name, so the scene needs GameMod1 through
            // GameMod{iMaxNumberOfGameMods} and the name and state arrays need at least that many
            // entries; state 0 draws selected, 1 unselected, 2 blocked but still clickable for
            // purchase, and any other value greyed out and disabled.
            if (CommonValues.bGermanLanguage) {
                GameObject.Find ("GameMod" + i.ToString ()).transform.Find ("Text").GetComponent<Text> ().text = CommonValues.sLevelModDeList [i - 1];
            } else {
                GameObject.Find ("GameMod" + i.ToString ()).transform.Find ("Text").GetComponent<Text> ().text = CommonValues.sLevelModEnList [i - 1];
            }
            if (CommonValues.iLevelModStateArray [i - 1] == 0) {
                GameObject.Find ("GameMod" + i.ToString ()).GetComponent<Image> ().color = colorSelected;
                GameObject.Find ("GameMod" + i.ToString ()).GetComponent<Button> ().interactable = true;
            } else if (CommonValues.iLevelModStateArray [i - 1] == 1) {
                GameObject.Find ("GameMod" + i.ToString ()).GetComponent<Image> ().color = colorUnselected;
                GameObject.Find ("GameMod" + i.ToString ()).GetComponent<Button> ().interactable = true;
            } else if (CommonValues.iLevelModStateArray [i - 1] == 2) {
                GameObject.Find ("GameMod" + i.ToString ()).GetComponent<Image> ().color = colorBlocked;
                GameObject.Find ("GameMod" + i.ToString ()).GetComponent<Button> ().interactable = true;
            } else {
                GameObject.Find ("GameMod" + i.ToString ()).GetComponent<Image> ().color = colorUnavailable;
                GameObject.Find ("GameMod" + i.ToString ()).GetComponent<Button> ().interactable = false;
            }
            // The first mod is always drawn selected and cannot be clicked, whatever its stored
            // state.
            if (i == 1) {
                GameObject.Find ("GameMod" + i.ToString ()).GetComponent<Image> ().color = colorSelected;
                GameObject.Find ("GameMod" + i.ToString ()).GetComponent<Button> ().interactable = false;
            }
        }
    }

    void Update()
    {
        // Runs only while the mask is up and no popup is open; a button 0 press by any player
        // hides every panel, plays the closing sound, marks the mask seen and hands navigation
        // back to the UI.
        if (!CommonValues.bSceneInfoArray [7] && !CommonValues.bPopUpActive) {
            for (int i = 0; i < CommonValues.MaxNumberOfPlayers; i++) {
                if (CirCl.GetButtonDown (i, 0)) {
                    for (int j = 0; j < this.canvasObjectArray.Length; j++) {
                        this.canvasObjectArray [j].gameObject.SetActive (false);
                    }
                    audioManager.playMaskDisapear ();
                    CommonValues.bSceneInfoArray [7] = true;
                    CirCl.uiControl = true;
                }
            }
        }
    }

    private void activateOkButton()
    {
        this.okButtonObj.GetComponent<Button> ().interactable = true;
        this.okButtonObj.GetComponent<Button> ().Select ();
        this.okButtonObj.GetComponent<Button> ().gameObject.SetActive (true);
    }

    /*=============== public functions ===============*/	

    public void ClickBackButton()
    {
        // Ignored until the mask is dismissed; index 6 matches the info-flag index
        // CanvasGarageController uses, and the garage opens this screen through index 7.
        if (CommonValues.bSceneInfoArray [7]) {
            SceneManager.LoadScene (CommonValues.sSceneArray [6]);
        }
    }

    public void ClickGameModButton(GameObject button)
    {
        // The mod number is the button name's digits joined in order, so GameMod12 gives "12",
        // item 12 and array index 11; the category and number are stored in CommonValues.sGameItem
        // and iGameItem before any branch runs.
        if (CommonValues.bSceneInfoArray [7] && !CommonValues.bPopUpActive) {
            string buttonIndex = "";
            foreach (char element in button.name.ToCharArray ()) {
                if (Char.IsDigit (element)) {
                    buttonIndex += element;
                }
            }
            CommonValues.sGameItem = "Level";
            CommonValues.iGameItem = Convert.ToInt32 (buttonIndex);
            // State 1 becomes 0 and "GameModN" is appended to sLevelModList, while the next branch
            // turns 0 back to 1 and removes that entry, so each toggle keeps the list in step with
            // the state.
            if (CommonValues.iLevelModStateArray [CommonValues.iGameItem - 1] == 1) {
                CommonValues.iLevelModStateArray [CommonValues.iGameItem - 1] = 0;
                CommonValues.sLevelModList.Add ("GameMod" + CommonValues.iGameItem.ToString ());
                button.GetComponent<Image> ().color = colorSelected;
                audioManager.playSpinningWheelStop ();
            } else if (CommonValues.iLevelModStateArray [CommonValues.iGameItem - 1] == 0) {
                CommonValues.iLevelModStateArray [CommonValues.iGameItem - 1] = 1;
                CommonValues.sLevelModList.Remove ("GameMod" + CommonValues.iGameItem.ToString ());
                button.GetComponent<Image> ().color = colorUnselected;
            } else if (CommonValues.iLevelModStateArray [CommonValues.iGameItem - 1] == 2 && !CommonValues.bPopUpActive) {
                // A locked mod is set to 4, which no branch here acts on and Start draws as
                // disabled; bPopUpActive then pauses this screen's clicks and mask input, and when
                // iGameCurrency is below the price the popup shows the not-enough message and
                // hides its OK button.
                CommonValues.bPopUpActive = true;
                audioManager.playGameInfoApear ();
                CommonValues.iLevelModStateArray [CommonValues.iGameItem - 1] = 4;
                this.canvasScenelessController.canvasObjectPurchase.SetActive (true);
                if (CommonValues.iGameCurrency >= CommonValues.iLevelModPriceArray [CommonValues.iGameItem - 1]) {
                    if (CommonValues.bGermanLanguage) {
                        this.canvasScenelessController.canvasObjectPurchase.transform.Find ("Message").GetComponent<Text> ().text = "\"" + CommonValues.sLevelModDeList [CommonValues.iGameItem - 1] + "\" FREISCHALTEN ?";
                    } else {
                        this.canvasScenelessController.canvasObjectPurchase.transform.Find ("Message").GetComponent<Text> ().text = "UNLOCK \"" + CommonValues.sLevelModEnList [CommonValues.iGameItem - 1] + "\" ?";
                    }
                } else {
                    if (CommonValues.bGermanLanguage) {
                        this.canvasScenelessController.canvasObjectPurchase.transform.Find ("Message").GetComponent<Text> ().text = "DU HAST LEIDER NICHT GENÜGEND CHICKS!";
                    } else {
                        this.canvasScenelessController.canvasObjectPurchase.transform.Find ("Message").GetComponent<Text> ().text = "YOU DON'T HAVE ENOUGH CHICKS!";
                    }
                    this.canvasScenelessController.canvasObjectPurchase.transform.Find ("OkButton").gameObject.SetActive (false);
                }
            }
            // Saved after every click that passes the guard, including clicks on state-4 or other
            // unhandled buttons.
            canvasScenelessController.SavePurchaseData ();
        }
    }
}
