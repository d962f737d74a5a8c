/*
 * Runs the shop scene's info overlay and its currency buttons. Awake either hides the overlays,
 * when bSceneInfoArray[1] shows they were already dismissed, or fills the English and German info
 * and confirm texts, shows the one for the current language and sets CirCl.uiControl to false.
 * Update then waits for button 0 on CirCl from any player slot to hide the overlay, set the flag
 * and set uiControl back to true. The back and currency buttons do nothing until that flag is set.
 * A currency click stores the chosen item in CommonValues and opens the shared purchase popup
 * owned by CanvasSceneless.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;


public class CanvasShopController : MonoBehaviour
{
    public GameObject[] canvasGameWheelArray;
    /// <summary>
    /// Index 0 is the English overlay and index 1 the German one; Awake needs both, each with
    /// "Info" and "Confirm" Text children.
    /// </summary>
    public GameObject[] canvasObjectArray;

    private GameObject okButtonObj;
    private GameObject backButtonObj;
    private GameObject shopButtonObj;

    private Color colorSelected = new Color(0.3f, 0.6f, 0.6f, 1f);
    private Color colorUnselected = new Color(0.1f, 0.2f, 0.2f, 1f);
    private Color colorBlocked = new Color(0.1f, 0.1f, 0.1f, 1f);
    private Color colorUnavailable = new Color(0.1f, 0.1f, 0.1f, 1f);

    private AudioManager audioManager;
    /// <summary>
    /// Found by name in Awake; its canvasObjectPurchase object is the popup that
    /// ClickCurrencyButton shows.
    /// </summary>
    private CanvasScenelessController canvasScenelessController;

    // initialisation
    void Awake()
    {
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
        canvasScenelessController = GameObject.Find("CanvasSceneless").GetComponent<CanvasScenelessController>();
        okButtonObj = GameObject.Find("OkButton");
        backButtonObj = GameObject.Find("BackButton");
        shopButtonObj = GameObject.Find("ShopButton");
        // The shop button stays disabled while the shop is open, and ClickBackButton enables it
        // again just before leaving.
        shopButtonObj.GetComponent<Button>().interactable = false;
        // bSceneInfoArray[1] is static state that Update sets on dismissal, so later visits to the
        // shop skip the overlay.
        if (CommonValues.bSceneInfoArray[1])
        {
            CirCl.uiControl = true;
            for (int i = 0; i < canvasObjectArray.Length; i++)
            {
                canvasObjectArray[i].gameObject.SetActive(false);
            }
        }
        else
        {
            // uiControl stays false until Update dismisses the overlay.
            CirCl.uiControl = false;
            audioManager.playGameInfoApear();
            canvasObjectArray[0].transform.Find("Info").gameObject.GetComponent<Text>().text = "BUY \"CHICKS\" AND UNLOCK NEW GAME-OPTIONS";
            canvasObjectArray[1].transform.Find("Info").gameObject.GetComponent<Text>().text = "KAUFE \"CHICKS\" MIT DENEN DU NEUE SPIEL-OPTIONEN FREISCHALTEN KANNST";
            if (CommonValues.bPlayWithoutCircl)
            {
                // enables CirCl : touch the screen to continue
                canvasObjectArray[0].transform.Find("Confirm").gameObject.GetComponent<Text>().text = "TOUCH THE SCREEN TO CONTINUE";
                canvasObjectArray[1].transform.Find("Confirm").gameObject.GetComponent<Text>().text = "BERÜHRE DEN BILDSCHIRM FÜR WEITER";
            }
            else
            {
                // activates "C" : Press "C" to continue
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
    private void Update()
    {
        if (!CommonValues.bSceneInfoArray[1])
        {
            if (!CommonValues.bPopUpActive)
            {
                // Every slot below MaxNumberOfPlayers is polled, and a press in any one of them
                // dismisses the overlay.
                for (int i = 0; i < CommonValues.MaxNumberOfPlayers; i++)
                {
                    // CirCl touch input is like a button press
                    if (CirCl.GetButtonDown(i, 0))
                    {
                        for (int j = 0; j < canvasObjectArray.Length; j++)
                        {
                            canvasObjectArray[j].gameObject.SetActive(false);
                        }
                        audioManager.playMaskDisapear();
                        // Once this is set, Update stops polling, and ClickBackButton and
                        // ClickCurrencyButton start to respond.
                        CommonValues.bSceneInfoArray[1] = true;
                        CirCl.uiControl = true;
                    }
                }
            }
        }
    }
    public void ClickBackButton()
    {
        if (CommonValues.bSceneInfoArray[1])
        {
            shopButtonObj.GetComponent<Button>().interactable = true;
            SceneManager.LoadScene(CommonValues.sLastScene);
        }
    }
    public void ClickCurrencyButton(GameObject button)
    {
        if (CommonValues.bSceneInfoArray[1])
        {
            if (!CommonValues.bPopUpActive)
            {
                // All digits in the button name are joined in order. A button named "Price12"
                // gives "12" and so iGameItem 12. A name with no digits leaves the string empty,
                // and Convert.ToInt32 then throws a FormatException.
                String sPriceIndex = "";
                foreach (char c in button.name.ToCharArray())
                {
                    if (Char.IsDigit(c))
                    {
                        sPriceIndex = sPriceIndex + c.ToString();
                    }
                }
                // sGameItem and iGameItem tell the purchase popup what is being bought.
                CommonValues.sGameItem = "Currency";
                CommonValues.iGameItem = Convert.ToInt32(sPriceIndex);
                if (!CommonValues.bPopUpActive)
                {
                    // While bPopUpActive is true, this method, the back and OK buttons and the
                    // overlay dismissal all ignore input.
                    CommonValues.bPopUpActive = true;
                    audioManager.playGameInfoApear();
                    canvasScenelessController.canvasObjectPurchase.SetActive(true);
                    if (CommonValues.bGermanLanguage)
                    {
                        // iGameItem is 1-based while sCurrencyList is 0-based, so item 1 shows
                        // sCurrencyList[0]. An index of 0, or one past the end of the list,
                        // throws.
                        canvasScenelessController.canvasObjectPurchase.transform.Find("Message").GetComponent<Text>().text = "\"" + CommonValues.sCurrencyList[CommonValues.iGameItem - 1] + " CHICKS\" KAUFEN ?";
                    }
                    else
                    {
                        canvasScenelessController.canvasObjectPurchase.transform.Find("Message").GetComponent<Text>().text = "BUY \"" + CommonValues.sCurrencyList[CommonValues.iGameItem - 1] + " CHICKS\" ?";
                    }
                }
            }
        }
    }
}
