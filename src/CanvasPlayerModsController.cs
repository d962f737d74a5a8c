/*
 * Drives the player-modifier selection screen. Awake shows or skips a bilingual info canvas keyed
 * on index 9 of CommonValues.bSceneInfoArray, and Update dismisses it on any player's button 0.
 * Start labels and colours the buttons named "GameMod1" upward from
 * CommonValues.iPlayerModStateArray. ClickGameModButton changes a modifier's state when its button
 * is pressed: it toggles between selected and unselected, or, for a blocked one, opens the
 * purchase popup held by CanvasScenelessController.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CanvasPlayerModsController : MonoBehaviour
{
    public GameObject[] canvasGameWheelArray;
    public GameObject[] canvasObjectArray;
    private GameObject audioManagerObj;
    private GameObject okButtonObj;
    private GameObject backButtonObj;
    AudioManager audioManager;
    /// <summary>
    /// Found by the object name "CanvasSceneless" in Awake. Its purchase canvas and
    /// SavePurchaseData are used by ClickGameModButton.
    /// </summary>
    private CanvasScenelessController canvasScenelessController;

    /// <summary>
    /// Colours paired with the state codes used below: 0 selected, 1 unselected, 2 blocked, any
    /// other value unavailable.
    /// </summary>
    Color colorUnselected = new Color(0.3f, 0.2f, 0.3f, 1.0f);
    Color colorSelected = new Color(1.0f, 0.4f, 0.8f, 1.0f);
    Color colorBlocked = new Color(0.1f, 0.1f, 0.1f, 1.0f);
    Color colorUnavailable = new Color(0.1f, 0.1f, 0.1f, 1.0f);

    private void Awake()
    {
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
        // GameObject.Find only returns active objects, so these lookups need the named objects to
        // be active when the scene loads.
        canvasScenelessController = GameObject.Find("CanvasSceneless").GetComponent<CanvasScenelessController>();
        okButtonObj = GameObject.Find("OkButton");
        backButtonObj = GameObject.Find("BackButton");

        if (CommonValues.bSceneInfoArray[9])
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

            canvasObjectArray[0].transform.Find("Info").gameObject.GetComponent<Text>().text = "MODIFY THE PLAYERS TO BRING MORE ACTION INTO THE GAME";
            canvasObjectArray[1].transform.Find("Info").gameObject.GetComponent<Text>().text = "MODIFIZIERE DIE SPIELER UM MEHR ACTION INS SPIEL ZU BRINGEN";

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

            if (!CommonValues.bGermanLanguage)
            {
                canvasObjectArray[0].gameObject.SetActive(true);
            }
            else
            {
                canvasObjectArray[1].gameObject.SetActive(true);
            }
        }
    }

    private void Start()
    {
        // Buttons are numbered from 1 while the state and name arrays start at 0, so button
        // "GameMod3" uses index 2. A button must exist and be active for each number up to
        // iMaxNumberOfGameMods, or GameObject.Find returns null.
        for (int i = 1; i <= CommonValues.iMaxNumberOfGameMods; i++)
        {

            if (CommonValues.bGermanLanguage)
            {
                GameObject.Find("GameMod" + i.ToString()).transform.Find("Text").GetComponent<Text>().text = CommonValues.sPlayerModDeList[i - 1];                
            }
            else
            {
                GameObject.Find("GameMod" + i.ToString()).transform.Find("Text").GetComponent<Text>().text = CommonValues.sPlayerModEnList[i - 1];
            }

            // States 0, 1 and 2 stay clickable and get the selected, unselected and blocked
            // colours. Any other state is greyed out and made non-interactable.
            if (CommonValues.iPlayerModStateArray[i - 1] == 0)
            {
                GameObject.Find("GameMod" + i.ToString()).GetComponent<Image>().color = colorSelected;
                GameObject.Find("GameMod" + i.ToString()).GetComponent<Button>().interactable = true;
            }
            else if (CommonValues.iPlayerModStateArray[i - 1] == 1)
            {
                GameObject.Find("GameMod" + i.ToString()).GetComponent<Image>().color = colorUnselected;
                GameObject.Find("GameMod" + i.ToString()).GetComponent<Button>().interactable = true;
            }
            else if (CommonValues.iPlayerModStateArray[i - 1] == 2)
            {
                GameObject.Find("GameMod" + i.ToString()).GetComponent<Image>().color = colorBlocked;
                GameObject.Find("GameMod" + i.ToString()).GetComponent<Button>().interactable = true;
            }
            else
            {
                GameObject.Find("GameMod" + i.ToString()).GetComponent<Image>().color = colorUnavailable;
                GameObject.Find("GameMod" + i.ToString()).GetComponent<Button>().interactable = false;
            }

            // The first modifier is forced to show as selected and cannot be clicked, whatever its
            // stored state.
            if (i == 1)
            {
                GameObject.Find("GameMod" + i.ToString()).GetComponent<Image>().color = colorSelected;
                GameObject.Find("GameMod" + i.ToString()).GetComponent<Button>().interactable = false;
            }
        }
    }

    private void Update()
    {
        // The first press of button 0 by any player hides both language canvases and plays the
        // hide sound. It also sets the index 9 flag, so the canvas stays hidden on later visits
        // and these checks stop.
        if (!CommonValues.bSceneInfoArray[9] && !CommonValues.bPopUpActive)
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

                    CommonValues.bSceneInfoArray[9] = true;
                    CirCl.uiControl = true;
                }
            }
        }
    }

    private void activateOkButton()
    {
        okButtonObj.GetComponent<Button>().interactable = true;
        okButtonObj.GetComponent<Button>().Select();
        okButtonObj.GetComponent<Button>().gameObject.SetActive(true);
    }

    public void ClickBackButton()
    {
        // Returns to the scene at index 6 of sSceneArray once the info canvas has been dismissed.
        // bPopUpActive is not consulted here.
        if (CommonValues.bSceneInfoArray[9])
        {
            SceneManager.LoadScene(CommonValues.sSceneArray[6]);
        }      
    }

    public void ClickGameModButton(GameObject button)
    {
        if (CommonValues.bSceneInfoArray[9] && !CommonValues.bPopUpActive)
        {
            // The modifier number is built from the digits in the button's name, taken in order:
            // "GameMod12" gives 12. A name with no digits leaves buttonID empty, and
            // Convert.ToInt32 then throws a FormatException.
            string buttonID = "";
            var buttonName = button.name;

            char[] chars = buttonName.ToCharArray();

            for (int i = 0; i < chars.Length; i++)
            {
                if (Char.IsDigit(chars[i]))
                {
                    buttonID += chars[i].ToString();
                }
            }

            // The kind and number of the clicked item are stored in CommonValues. Every branch
            // below indexes the state, price and name arrays with iGameItem - 1.
            CommonValues.sGameItem = "Player";
            CommonValues.iGameItem = Convert.ToInt32(buttonID);          

            // Unselected (1) becomes selected (0), and "PlayerMod" plus the number is added to
            // sPlayerModList. The unselect branch removes that same string, which keeps the list
            // in step with the states.
            if (CommonValues.iPlayerModStateArray[CommonValues.iGameItem - 1] == 1)
            {
                CommonValues.iPlayerModStateArray[CommonValues.iGameItem - 1] = 0;
                CommonValues.sPlayerModList.Add("PlayerMod" + CommonValues.iGameItem.ToString());
                button.GetComponent<Image>().color = colorSelected;

                audioManager.playSpinningWheelStop();
            }
            else if (CommonValues.iPlayerModStateArray[CommonValues.iGameItem - 1] == 0)
            {
                CommonValues.iPlayerModStateArray[CommonValues.iGameItem - 1] = 1;
                CommonValues.sPlayerModList.Remove("PlayerMod" + CommonValues.iGameItem.ToString());
                button.GetComponent<Image>().color = colorUnselected;
            }
            else if (CommonValues.iPlayerModStateArray[CommonValues.iGameItem - 1] == 2 && !CommonValues.bPopUpActive)
            {
                CommonValues.iPlayerModStateArray[CommonValues.iGameItem - 1] = 4;
                CommonValues.bPopUpActive = true;
                audioManager.playGameInfoApear();
                canvasScenelessController.canvasObjectPurchase.SetActive(true);

                if (CommonValues.iGameCurrency >= CommonValues.iPlayerModPriceArray[CommonValues.iGameItem - 1])
                {
                    if (CommonValues.bGermanLanguage)
                    {
                        canvasScenelessController.canvasObjectPurchase.transform.Find("Message").GetComponent<Text>().text = "\"" + CommonValues.sPlayerModDeList[CommonValues.iGameItem - 1] + "\" FREISCHALTEN ?";                        
                    }
                    else
                    {
                        canvasScenelessController.canvasObjectPurchase.transform.Find("Message").GetComponent<Text>().text = "UNLOCK \"" + CommonValues.sPlayerModEnList[CommonValues.iGameItem - 1] + "\" ?";
                    }
                }
                else
                {
                    if (CommonValues.bGermanLanguage)
                    {
                        canvasScenelessController.canvasObjectPurchase.transform.Find("Message").GetComponent<Text>().text = "DU HAST LEIDER NICHT GENÜGEND CHICKS!";
                    }
                    else
                    {
                        canvasScenelessController.canvasObjectPurchase.transform.Find("Message").GetComponent<Text>().text = "YOU DON'T HAVE ENOUGH CHICKS!";
                    }

                    canvasScenelessController.canvasObjectPurchase.transform.Find("OkButton").gameObject.SetActive(false);
                }
            }

            // Called after every branch, including clicks on states that match no branch above and
            // so change nothing.
            canvasScenelessController.SavePurchaseData();
        }
    }
}
