/*
 * Drives the Louise modification screen, built like the level-mod screen but backed by the
 * CommonValues.iLouiseMod* arrays and sLouiseModList and guarded by bSceneInfoArray[8]. Awake
 * shows the once-only info mask and locks CirCl navigation, Update lets any player clear it with
 * button 0, and Start colours each button from its stored state. A click toggles a mod between
 * selected (0) and unselected (1) or, for a locked mod (2), opens the purchase popup of
 * CanvasScenelessController; the state is static, so it carries across scenes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CanvasLouiseModsController : MonoBehaviour
{
    public GameObject[] canvasGameWheelArray;
    public GameObject[] canvasObjectArray;
    private GameObject audioManagerObj;
    private GameObject okButtonObj;
    private GameObject backButtonObj;
    private AudioManager audioManager;
    private CanvasScenelessController canvasScenelessController;

    /// <summary>
    /// Blocked and unavailable use the same colour; Start tells them apart only by whether the
    /// button stays clickable.
    /// </summary>
    private Color colorUnselected = new Color (0.2f, 0.3f, 0.2f, 1f);
    private Color colorSelected = new Color (0.5f, 1f, 0.5f, 1f);
    private Color colorBlocked = new Color (0.1f, 0.1f, 0.1f, 1f);
    private Color colorUnavailable = new Color (0.1f, 0.1f, 0.1f, 1f);

    /*=============== private functions ===============*/

    void Awake()
    {
        backButtonObj = GameObject.Find ("BackButton");

        // The AudioManager and CanvasSceneless objects are looked up by name and must exist when
        // this scene loads.
        audioManager = GameObject.Find ("AudioManager").GetComponent<AudioManager> ();
        canvasScenelessController = GameObject.Find ("CanvasSceneless").GetComponent<CanvasScenelessController> ();
        okButtonObj = GameObject.Find ("OkButton");
        //info mask
        if (!CommonValues.bSceneInfoArray [8])
        {
            // Until bSceneInfoArray[8] is set, CirCl.uiControl stays off so menu navigation is
            // locked; both language panels are filled and only the one for bGermanLanguage is
            // shown.
            CirCl.uiControl = false;
            audioManager.playGameInfoApear ();
            this.canvasObjectArray [0].transform.Find ("Info").gameObject.GetComponent<Text> ().text = "MODIFY LOUISE TO MAKE THEIR BEHAVOIR EVEN MORE VARIED";
            this.canvasObjectArray [1].transform.Find ("Info").gameObject.GetComponent<Text> ().text = "MODIFIZIERE LOUISE UM IHR VERHALTEN NOCH ABWECHSLUNGSREICHER ZU MACHEN";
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
            // Once the mask was dismissed on an earlier visit, navigation is enabled and every
            // panel is hidden.
            CirCl.uiControl = true;
            for (int i = 0; i < this.canvasObjectArray.Length; i++) {
                this.canvasObjectArray [i].gameObject.SetActive (false);
            }
        }
    }

    void Start()
    {
        //LouiseModSelection
        for (int i = 1; i <= CommonValues.iMaxNumberOfGameMods; i++) {
            // The buttons reuse the names GameMod1 up to GameMod{iMaxNumberOfGameMods}, so the
            // Louise name, state and price arrays need at least that many entries; state 0 draws
            // selected, 1 unselected, 2 blocked yet clickable for purchase, and any other value
            // disabled.
            if (CommonValues.bGermanLanguage) {
                GameObject.Find ("GameMod" + i.ToString ()).transform.Find ("Text").GetComponent<Text> ().text = CommonValues.sLouiseModDeList [i - 1];
            } else {
                GameObject.Find ("GameMod" + i.ToString ()).transform.Find ("Text").GetComponent<Text> ().text = CommonValues.sLouiseModEnList [i - 1];
            }
            if (CommonValues.iLouiseModStateArray [i - 1] == 0) {
                GameObject.Find ("GameMod" + i.ToString ()).GetComponent<Image> ().color = colorSelected;
                GameObject.Find ("GameMod" + i.ToString ()).GetComponent<Button> ().interactable = true;
            } else if (CommonValues.iLouiseModStateArray [i - 1] == 1) {
                GameObject.Find ("GameMod" + i.ToString ()).GetComponent<Image> ().color = colorUnselected;
                GameObject.Find ("GameMod" + i.ToString ()).GetComponent<Button> ().interactable = true;
            } else if (CommonValues.iLouiseModStateArray [i - 1] == 2) {
                GameObject.Find ("GameMod" + i.ToString ()).GetComponent<Image> ().color = colorBlocked;
                GameObject.Find ("GameMod" + i.ToString ()).GetComponent<Button> ().interactable = true;
            } else {
                GameObject.Find ("GameMod" + i.ToString ()).GetComponent<Image> ().color = colorUnavailable;
                GameObject.Find ("GameMod" + i.ToString ()).GetComponent<Button> ().interactable = false;
            }
            // The first Louise mod is always drawn selected and locked against clicks, whatever
            // its stored state.
            if (i == 1) {
                GameObject.Find ("GameMod" + i.ToString ()).GetComponent<Image> ().color = colorSelected;
                GameObject.Find ("GameMod" + i.ToString ()).GetComponent<Button> ().interactable = false;
            }
        }
    }

    void Update()
    {
        // While the mask is up and no popup is open, a button 0 press by any player hides all
        // panels, plays the closing sound, marks the mask seen and re-enables UI navigation.
        if (!CommonValues.bSceneInfoArray [8] && !CommonValues.bPopUpActive) {
            for (int i = 0; i < CommonValues.MaxNumberOfPlayers; i++) {
                if (CirCl.GetButtonDown (i, 0)) {
                    for (int j = 0; j < this.canvasObjectArray.Length; j++) {
                        this.canvasObjectArray [j].gameObject.SetActive (false);
                    }
                    audioManager.playMaskDisapear ();
                    CommonValues.bSceneInfoArray [8] = true;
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
        // Ignored until the mask is dismissed; index 6 matches the info-flag index of
        // CanvasGarageController, which opens this screen through index 8.
        if (CommonValues.bSceneInfoArray [8]) {
            SceneManager.LoadScene (CommonValues.sSceneArray [6]);
        }
    }

    public void ClickGameModButton(GameObject button)
    {
        // Only the digits of the clicked button's name form the mod number, so GameMod3 gives 3
        // and array index 2; "Louise" and that number are stored in sGameItem and iGameItem before
        // any branch runs.
        if (CommonValues.bSceneInfoArray [8] && !CommonValues.bPopUpActive) {
            string buttonIndex = "";
            foreach (char element in button.name.ToCharArray ()) {
                if (Char.IsDigit (element)) {
                    buttonIndex += element;
                }
            }
            CommonValues.sGameItem = "Louise";
            CommonValues.iGameItem = Convert.ToInt32 (buttonIndex);
            // Selecting moves state 1 to 0 and adds "LouiseModN" to sLouiseModList, and
            // deselecting does the reverse, so list entries carry the LouiseMod prefix even though
            // the buttons are named GameMod.
            if (CommonValues.iLouiseModStateArray [CommonValues.iGameItem - 1] == 1) {
                CommonValues.iLouiseModStateArray [CommonValues.iGameItem - 1] = 0;
                CommonValues.sLouiseModList.Add ("LouiseMod" + CommonValues.iGameItem.ToString ());
                button.GetComponent<Image> ().color = colorSelected;
                audioManager.playSpinningWheelStop ();
            } else if (CommonValues.iLouiseModStateArray [CommonValues.iGameItem - 1] == 0) {
                CommonValues.iLouiseModStateArray [CommonValues.iGameItem - 1] = 1;
                CommonValues.sLouiseModList.Remove ("LouiseMod" + CommonValues.iGameItem.ToString ());
                button.GetComponent<Image> ().color = colorUnselected;
            } else if (CommonValues.iLouiseModStateArray [CommonValues.iGameItem - 1] == 2 && !CommonValues.bPopUpActive) {
                // A locked mod is set to 4, which no branch here handles and Start draws as
                // disabled; bPopUpActive then pauses this screen and the popup opens, and if
                // iGameCurrency is below iLouiseModPriceArray for the item it shows the not-enough
                // message and hides its OK button.
                CommonValues.iLouiseModStateArray [CommonValues.iGameItem - 1] = 4;
                CommonValues.bPopUpActive = true;
                audioManager.playGameInfoApear ();
                this.canvasScenelessController.canvasObjectPurchase.SetActive (true);
                if (CommonValues.iGameCurrency >= CommonValues.iLouiseModPriceArray [CommonValues.iGameItem - 1]) {
                    if (CommonValues.bGermanLanguage) {
                        this.canvasScenelessController.canvasObjectPurchase.transform.Find ("Message").GetComponent<Text> ().text = "\"" + CommonValues.sLouiseModDeList [CommonValues.iGameItem - 1] + "\" FREISCHALTEN ?";
                    } else {
                        this.canvasScenelessController.canvasObjectPurchase.transform.Find ("Message").GetComponent<Text> ().text = "UNLOCK \"" + CommonValues.sLouiseModEnList [CommonValues.iGameItem - 1] + "\" ?";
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
            // Purchase data is saved after every click that passes the guard, whichever branch
            // ran.
            canvasScenelessController.SavePurchaseData ();
        }
    }
}
