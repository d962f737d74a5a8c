/*
 * Keeps one persistent UI canvas across scene loads that handles login, purchases and queued
 * pop-up messages. Awake wires up manager and child-object references, Update shows or hides the
 * currency bar, remaps the EventSystem input on scene change and starts the pop-up coroutine, and
 * the public Click and purchase methods are driven by UI buttons. Purchase state lives in static
 * arrays on CommonValues and is saved to PlayerPrefs as comma-separated strings, which are also
 * pushed to the cloud when a login is active. Loading reads those strings back, after first
 * starting a cloud fetch that rewrites PlayerPrefs when it finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Unity.Services.Authentication;
using Unity.Services.Lobbies;
using Unity.Collections;
using UnityEngine.EventSystems;




/// <summary>
/// Only the first instance survives scene changes. Later copies destroy themselves in Awake, so the
/// public fields and popUpList of the surviving instance are the ones that matter.
/// </summary>
public class CanvasScenelessController : MonoBehaviour
{
    /// <summary>
    /// The login field and message references are overwritten in Awake by lookups under
    /// canvasObjectLogin, so only canvasObjectLogin needs to be assigned for them.
    /// </summary>
    public GameObject canvasObjectCurrency, canvasObjectLogin, canvasObjectPlayerAssignment, canvasObjectPlayer, canvasObjectPurchase, canvasObjectInstruction, loginNameField, loginPasswordField, loginMessage;
    /// <summary>
    /// Holds the result of the most recent online login attempt; it stays false after offline
    /// login.
    /// </summary>
    public bool loginSuccessful;

    /// <summary>
    /// Other code appends entries here; popUpThread shows them one by one during PLAY or BREAK and
    /// then clears the whole list.
    /// </summary>
    public List<popUpStruct> popUpList = new List<popUpStruct>();

    /// <summary>
    /// One queued pop-up. If name2 is set, name and name2 are shown as a pair joined by "&amp;". If
    /// only name is set, name appears alone in the "And" text.
    /// </summary>
    public struct popUpStruct
    {
        public string name;
        public string name2;
        public Color color;
        public Color color2;
        public string message;
        /// <summary>
        /// Used as the z rotation, in degrees, of the instruction canvas for this pop-up.
        /// </summary>
        public float view;
    }

    private AudioManager audioManager;
    private StandaloneInputModule eventSystemPlayer;
    private StoreManager storeManager;
    private NetcodeManager netcodeManager;
    private GameObject playerName;
    private Text playerCurrency;
    /// <summary>
    /// Guards against starting a second popUpThread while one is still working through the list.
    /// </summary>
    private bool isPopUpListRunning;
    /// <summary>
    /// Starts at 0, so the first Update remaps input only when the active scene's build index
    /// differs from 0.
    /// </summary>
    private int sceneIndex;


    void Awake()
    {
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
        storeManager = GameObject.Find("StoreManager").GetComponent<StoreManager>();
        netcodeManager = GameObject.Find("NetworkManager").GetComponent<NetcodeManager>();
        loginNameField = canvasObjectLogin.transform.Find("LoginName").gameObject;
        loginPasswordField = canvasObjectLogin.transform.Find("LoginPassword").gameObject;
        loginMessage = canvasObjectLogin.transform.Find("Message").gameObject;


        playerName = canvasObjectCurrency.transform.Find("PlayerName").gameObject;
        playerCurrency = canvasObjectCurrency.transform.Find("Text").gameObject.GetComponent<Text>(); 


        // The static flag makes this a singleton. The duplicate still runs the rest of Awake, but
        // Unity removes it at the end of the frame.
        if (!CommonValues.bCreateCanvasScenelessOnce)
        {
            CommonValues.bCreateCanvasScenelessOnce = true;
            DontDestroyOnLoad(transform.gameObject);
        }
        else
        {
            Destroy(transform.gameObject);
        }

        if (!CommonValues.bGermanLanguage)
        {
            playerName.gameObject.GetComponent<Text>().text = "NOT LOGGED IN";             
        }
        else
        {
            playerName.gameObject.GetComponent<Text>().text = "NICHT ANGEMELDET"; 
        }
    }


    void Update()
    {

        // The EventSystem is looked up again after each scene change, because each scene brings
        // its own EventSystem.
        if (!CommonValues.bPlayWithoutCircl)
        {  
            if (sceneIndex != SceneManager.GetActiveScene().buildIndex)
            {
                sceneIndex = SceneManager.GetActiveScene().buildIndex;
                SetEventSystemPlayer();
            }
        }

        // The currency bar shows only in the menu with no pop-up open. The shop button is made
        // non-interactable every frame while the bar is shown.
        if (!CommonValues.bPopUpActive && CommonValues.getGameState() == CommonValues.State.MENU)
        {
            canvasObjectCurrency.SetActive(true);
            SetButtonInactive("ShopButton");
        }
        else
        {
            canvasObjectCurrency.SetActive(false);
        }

        if (CommonValues.getGameState() == CommonValues.State.PLAY || CommonValues.getGameState() == CommonValues.State.BREAK)
        {
            // The check-and-set on isPopUpListRunning sits under the list lock so only one
            // coroutine is started.
            lock (popUpList)
            {
                if (!isPopUpListRunning && popUpList.Count > 0)
                {
                    isPopUpListRunning = true;
                    StartCoroutine(popUpThread());
                }
            }
        }

        playerCurrency.text = "XXXX";
    }


    private void SetEventSystemPlayer()
    {
        // Player indices are zero-based, while the input axis names are one-based. For example,
        // iEventSystemPlayer 0 gives "P1_Horizontal", "P1_Vertical", "P1_Button1" for submit and
        // "P1_Button0" for cancel.
        int player_number = CommonValues.iEventSystemPlayer + 1;
        eventSystemPlayer = GameObject.Find("EventSystem").gameObject.GetComponent<StandaloneInputModule>();
        eventSystemPlayer.horizontalAxis = "P" + player_number.ToString() + "_Horizontal";
        eventSystemPlayer.verticalAxis = "P" + player_number.ToString() + "_Vertical";
        eventSystemPlayer.submitButton = "P" + player_number.ToString() + "_Button1";
        eventSystemPlayer.cancelButton = "P" + player_number.ToString() + "_Button0";
    }


    /// <summary>
    /// The three outcomes are a network login, a password-length message, or a missing-name
    /// message. Only the name-present, 8-plus-character case reaches the network.
    /// </summary>
    public async void ClickOnlineLoginButton()
    {
        string login_name = loginNameField.GetComponent<InputField>().text;
        string login_password = loginPasswordField.GetComponent<InputField>().text;



        if (login_name.Length > 0 && login_password.Length >= 8)
        {
            try
            { 
                // The credentials are passed through NetcodeManager fields, so they must be set
                // before LoginPlayer is awaited.
                netcodeManager.loginName = login_name;
                netcodeManager.loginPassword = login_password;

                loginSuccessful = await netcodeManager.LoginPlayer();

                // When login returns false, nothing is shown and the login canvas stays open.
                if (loginSuccessful)
                {

                    playerName.gameObject.GetComponent<Text>().text = login_name;
                    canvasObjectLogin.SetActive(false);
                    audioManager.playMaskDisapear();
                    SetButtonActive("SingleButton");
                    CommonValues.bPopUpActive = false;
                    LoadPurchaseData();
                }
                
            }
            catch
            {
                if (!CommonValues.bGermanLanguage)
                {
                    loginMessage.gameObject.GetComponent<Text>().text = "THE PASSWORD SHOULD BE AT LEAST 8 CHARACTERS LONG AND NEEDS ONE CAPITAL LETTER, ONE LOWERCASE LETTER, ONE NUMBER AND ONE SPECIAL CHARACTER";

                }
                else
                {
                    loginMessage.gameObject.GetComponent<Text>().text = "DAS PASSWORT SOLLTE MINDESTENS AUS 8 ZEICHEN BESTEHEN UND BENÖTIGT EINEN GROSSBUCHSTABEN, EINEN KLEINBUCHSTABEN, EINE ZAHL UND EIN SONDERZEICHEN";
                }
            }
        }

        else if (login_name.Length > 0 && login_password.Length < 8)
        {
            if (!CommonValues.bGermanLanguage)
            {
                loginMessage.gameObject.GetComponent<Text>().text = "THE PASSWORD SHOULD BE AT LEAST 8 CHARACTERS LONG AND NEEDS ONE CAPITAL LETTER, ONE LOWERCASE LETTER, ONE NUMBER AND ONE SPECIAL CHARACTER";
            }
            else
            {
                loginMessage.gameObject.GetComponent<Text>().text = "DAS PASSWORT SOLLTE MINDESTENS AUS 8 ZEICHEN BESTEHEN UND BENÖTIGT EINEN GROSSBUCHSTABEN, EINEN KLEINBUCHSTABEN, EINE ZAHL UND EIN SONDERZEICHEN";
            }
        }

        else
        {
            if (!CommonValues.bGermanLanguage)
            {
                loginMessage.gameObject.GetComponent<Text>().text = "PLEASE ENTER A PLAYER NAME AND A PASSWORD";
            }
            else
            {
                loginMessage.gameObject.GetComponent<Text>().text = "BITTE WÄHLE EINEN SPIELER NAMEN UND EIN PASSWORT";
            }
        }
    }


    /// <summary>
    /// Runs the same closing steps as a successful online login, but uses a two-line not-logged-in
    /// label. LoadPurchaseData then reads local data only, unless a cloud login is active.
    /// </summary>
    public void ClickOfflineLoginButton()
    {

        if (!CommonValues.bGermanLanguage)
        {
            playerName.gameObject.GetComponent<Text>().text = "NOT\nLOGGED IN";
        }
        else
        {
            playerName.gameObject.GetComponent<Text>().text = "NICHT\nANGEMELDET";
        }


        canvasObjectLogin.SetActive(false);
        audioManager.playMaskDisapear();
        SetButtonActive("SingleButton");
        CommonValues.bPopUpActive = false;
        LoadPurchaseData();
    }

    /// <summary>
    /// GameObject.Find returns only active objects, so the button must already be active. Select
    /// gives it keyboard and gamepad focus.
    /// </summary>
    private void SetButtonActive(string button_name)
    {
        GameObject.Find(button_name).gameObject.GetComponent<Button>().interactable = true;
        GameObject.Find(button_name).gameObject.GetComponent<Button>().Select();
        GameObject.Find(button_name).gameObject.GetComponent<Button>().gameObject.SetActive(true);

    }

    private void SetButtonInactive(string button_name)
    {
        GameObject.Find(button_name).gameObject.GetComponent<Button>().interactable = false;
    }

    /// <summary>
    /// Rewrites the name field in place: letters are upper-cased, whitespace is dropped and every
    /// other character is kept. For example, "ab c1" becomes "ABC1".
    /// </summary>
    public void NameGuidelines()
    {
        string answer_string = "";
        char[] answer_array = loginNameField.GetComponent<InputField>().text.ToCharArray();

        for (int i = 0; i < answer_array.Length; i++)
        {
            if (char.IsLetter(answer_array[i]))
            {
                answer_string = answer_string + char.ToUpper(answer_array[i]).ToString();
            }
            else
            {
                if (!char.IsWhiteSpace(answer_array[i]))
                {
                    answer_string = answer_string + answer_array[i].ToString();
                }
            }
        }
        loginNameField.GetComponent<InputField>().text = answer_string;
    }

    /// <summary>
    /// Strips all whitespace from the password field and leaves every other character unchanged.
    /// </summary>
    public void PasswordGuidelines()
    {
        string answer_string = "";
        char[] answer_array = loginPasswordField.GetComponent<InputField>().text.ToCharArray();
        for (int i = 0; i < answer_array.Length; i++)
        {
            if (!char.IsWhiteSpace(answer_array[i]))
            {
                answer_string = answer_string + answer_array[i].ToString();
            }
        }
        loginPasswordField.GetComponent<InputField>().text = answer_string;
    }



    public void ClickShopButton()
    {
        // Ignored while a pop-up is open. The current scene name is stored so the shop scene can
        // return to it.
        if (!CommonValues.bPopUpActive)
        {
            CommonValues.sLastScene = SceneManager.GetActiveScene().name;
            LoadPurchaseData();
            SceneManager.LoadScene(CommonValues.sSceneArray[1]); 
        } 
    }

    /// <summary>
    /// iGameItem is one-based, so item 3 uses array index 2. Arcade items are marked 1 without any
    /// currency deduction. Level, Louise and Player items subtract their price, so 500 currency
    /// with a price of 200 leaves 300.
    /// </summary>
    public void ConfirmPurchase()
    {
        CommonValues.bPopUpActive = false;

        if (CommonValues.sGameItem == "Arcade")
        {
            CommonValues.iArcadeStateArray[CommonValues.iGameItem - 1] = 1;
        }
        else if (CommonValues.sGameItem == "Level")
        {
            CommonValues.iLevelModStateArray[CommonValues.iGameItem - 1] = 1;
            CommonValues.iGameCurrency = CommonValues.iGameCurrency - CommonValues.iLevelModPriceArray[CommonValues.iGameItem - 1];
        }
        else if (CommonValues.sGameItem == "Louise")
        {
            CommonValues.iLouiseModStateArray[CommonValues.iGameItem - 1] = 1;
            CommonValues.iGameCurrency = CommonValues.iGameCurrency - CommonValues.iLouiseModPriceArray[CommonValues.iGameItem - 1];
        }
        else if (CommonValues.sGameItem == "Player")
        {
            CommonValues.iPlayerModStateArray[CommonValues.iGameItem - 1] = 1;
            CommonValues.iGameCurrency = CommonValues.iGameCurrency - CommonValues.iPlayerModPriceArray[CommonValues.iGameItem - 1];
        }
        // Currency items go through StoreManager, and SuccessfulPurchase is not called here for
        // them. All other items finish immediately.
        if (CommonValues.sGameItem == "Currency")
        {
            storeManager.BuyProductID("currency_" + CommonValues.iGameItem.ToString());
        }
        else
        {
            SuccessfulPurchase();
        }
    }

    /// <summary>
    /// Marks the pending item with state 2 and does not change the currency.
    /// </summary>
    public void CancelPurchase()
    {
        CommonValues.bPopUpActive = false;
        if (CommonValues.sGameItem == "Arcade")
        {
            CommonValues.iArcadeStateArray[CommonValues.iGameItem - 1] = 2;
        }
        else if (CommonValues.sGameItem == "Level")
        {
            CommonValues.iLevelModStateArray[CommonValues.iGameItem - 1] = 2;
        }
        else if (CommonValues.sGameItem == "Louise")
        {
            CommonValues.iLouiseModStateArray[CommonValues.iGameItem - 1] = 2;
        }
        else if (CommonValues.sGameItem == "Player")
        {
            CommonValues.iPlayerModStateArray[CommonValues.iGameItem - 1] = 2;
        }

        FailedPurchase();
    }

    public void SuccessfulPurchase()
    {
        // Only currency packs add coins here. Other items were already charged in ConfirmPurchase.
        if (CommonValues.sGameItem == "Currency")
        {
            CommonValues.iGameCurrency = CommonValues.iGameCurrency + CommonValues.iGameCurrencyArray[CommonValues.iGameItem - 1];
        }

        canvasObjectPurchase.SetActive(false);
        audioManager.playGaragePurchase();
        audioManager.playMaskDisapear();
        SavePurchaseData();
    }

    public void FailedPurchase()
    {
        canvasObjectPurchase.SetActive(false);
        // OkButton is made active again before the next purchase dialog opens.
        canvasObjectPurchase.transform.Find("OkButton").gameObject.SetActive(true);
        audioManager.playMaskDisapear();
        SavePurchaseData();
    }


    public void SavePurchaseData()
    {
        string arcade_level_data = "";
        string level_data = "";
        string louise_data = "";
        string player_data = "";

        // All four arrays are walked with the level-mod array length, and every value is followed
        // by a comma. For example, states 1, 0, 2 are saved as "1,0,2,".
        for (int i = 0; i < CommonValues.iLevelModStateArray.Length; i++)
        {
            arcade_level_data = arcade_level_data + CommonValues.iArcadeStateArray[i].ToString();
            level_data = level_data + CommonValues.iLevelModStateArray[i].ToString();
            louise_data = louise_data + CommonValues.iLouiseModStateArray[i].ToString();
            player_data = player_data + CommonValues.iPlayerModStateArray[i].ToString();

            arcade_level_data = arcade_level_data + ",";
            level_data = level_data + ",";
            louise_data = louise_data + ",";
            player_data = player_data + ",";
        }

        PlayerPrefs.SetString("ArcadeLevel", arcade_level_data);
        PlayerPrefs.SetString("LevelMods", level_data);
        PlayerPrefs.SetString("LouiseMods", louise_data);
        PlayerPrefs.SetString("PlayerMods", player_data);
        PlayerPrefs.SetString("Currency", CommonValues.iGameCurrency.ToString());

        // SavePurchaseCloudData reads back the PlayerPrefs strings, so it must run after the
        // SetString calls above.
        if (netcodeManager != null && netcodeManager.loginResponse.login)
        {
            SavePurchaseCloudData();
        }
    }


    public void LoadPurchaseData()
    {
        // The cloud fetch is started but not awaited here. Its PlayerPrefs writes land once its
        // awaits complete.
        if (netcodeManager != null && netcodeManager.loginResponse.login)
        {
            LoadPurchaseCloudData();
        }

        // Because every saved value ends with a comma, splitting "1,0,2," gives four parts, the
        // last one empty. That is why each length check below uses Length-1.
        string[] arcade_level_data = PlayerPrefs.GetString("ArcadeLevel").Split(',');
        string[] level_data = PlayerPrefs.GetString("LevelMods").Split(',');
        string[] louise_data = PlayerPrefs.GetString("LouiseMods").Split(',');
        string[] player_data = PlayerPrefs.GetString("PlayerMods").Split(',');


        // Reset before counting so repeated loads don't add to the previous total; with no saved
        // levels to count, the count stays (level 1 is open from the start).
        if (arcade_level_data.Length-1 == CommonValues.iArcadeStateArray.Length)
        {
            CommonValues.iArcadeLevel = 0;
        }

        // The loop runs once per stored level-mod value. Each array is overwritten only when its
        // own string has exactly one value per array slot, so a missing or differently sized save
        // leaves that array untouched.
        for (int i = 0; i < level_data.Length-1; i++)
        {
            if (arcade_level_data.Length-1 == CommonValues.iArcadeStateArray.Length)
            {
                CommonValues.iArcadeStateArray[i] = int.Parse(arcade_level_data[i]);

                // States 0 and 1 count toward iArcadeLevel; a state 2 entry does not.
                if (CommonValues.iArcadeStateArray[i] == 0 || CommonValues.iArcadeStateArray[i] == 1)
                {
                    CommonValues.iArcadeLevel++; 
                }
            }
            if (level_data.Length-1 == CommonValues.iLevelModStateArray.Length)
            {
                CommonValues.iLevelModStateArray[i] = int.Parse(level_data[i]); 
            }
            if (louise_data.Length-1 == CommonValues.iLouiseModStateArray.Length)
            {
                CommonValues.iLouiseModStateArray[i] = int.Parse(louise_data[i]);
            }
            if (player_data.Length-1 == CommonValues.iPlayerModStateArray.Length)
            {
                CommonValues.iPlayerModStateArray[i] = int.Parse(player_data[i]);
            }

        }

        // The chicks and the names the Names screen saved are read back too.
        if (int.TryParse(PlayerPrefs.GetString("Currency"), out int currency))
        {
            CommonValues.iGameCurrency = currency;
        }
        string[] player_names = PlayerPrefs.GetString("PlayerNames").Split(',');
        // Names are restored only when the saved list has the same count as sPlayerNames. They are
        // written both to the name array and to the matching player parameters.
        for (int i = 0; i < player_names.Length && player_names.Length == CommonValues.sPlayerNames.Length; i++)
        {
            CommonValues.sPlayerNames[i] = player_names[i];
            CommonValues.PlayerParameterArray[i].name = player_names[i];
        }
    }


    /// <summary>
    /// The values are sent exactly as the comma-separated strings stored in PlayerPrefs, under the
    /// keys that LoadPurchaseCloudData asks for.
    /// </summary>
    private void SavePurchaseCloudData()
    {
        Dictionary<string, object> data = new Dictionary<string, object>{
        { "Arcade", PlayerPrefs.GetString("ArcadeLevel")},                   
        { "Level", PlayerPrefs.GetString("LevelMods")},
        { "Louise", PlayerPrefs.GetString("LouiseMods")},
        { "Player", PlayerPrefs.GetString("PlayerMods")},
        { "Currency", PlayerPrefs.GetString("Currency")}};

        netcodeManager.SaveDataInCloud(data);

    }

    /// <summary>
    /// The five keys are fetched one after another. The results replace the local PlayerPrefs
    /// strings only after all five have returned.
    /// </summary>
    private async void LoadPurchaseCloudData()
    {
        string arcade_level = await netcodeManager.LoadDataFromCloud("Arcade");
        string level_mods = await netcodeManager.LoadDataFromCloud("Level");
        string louise_mods = await netcodeManager.LoadDataFromCloud("Louise");
        string player_mods = await netcodeManager.LoadDataFromCloud("Player");
        string currency = await netcodeManager.LoadDataFromCloud("Currency");

        PlayerPrefs.SetString("ArcadeLevel", arcade_level);
        PlayerPrefs.SetString("LevelMods", level_mods);
        PlayerPrefs.SetString("LouiseMods", louise_mods);
        PlayerPrefs.SetString("PlayerMods", player_mods);
        PlayerPrefs.SetString("Currency", currency);
    }


    /// <summary>
    /// Polls once a second. A new pop-up is shown only when the animator's layer 0 is in the
    /// "Hidden" state, so each one waits for the previous one to finish. popUpList.Count is read on
    /// every pass, so entries added while the coroutine runs are shown too, before the list is
    /// cleared.
    /// </summary>
    private IEnumerator popUpThread()
    {
        int count = 0;

        while (count < popUpList.Count)
        {
            if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Hidden"))
            {
                audioManager.playAudio(3, audioManager.Whistle, 0.5f, false);

                canvasObjectInstruction.GetComponent<RectTransform>().eulerAngles = new Vector3(0f, 0f, popUpList[count].view);

                // For a single-name entry, the name is written into the "And" text in its colour,
                // and both name slots are hidden.
                if (popUpList[count].name != null)
                {
                    canvasObjectInstruction.transform.Find("And").GetComponent<Text>().color = popUpList[count].color;
                    canvasObjectInstruction.transform.Find("And").GetComponent<Text>().text = popUpList[count].name;
                    canvasObjectInstruction.transform.Find("Name").gameObject.SetActive(false);
                    canvasObjectInstruction.transform.Find("Name2").gameObject.SetActive(false);
                }

                // For a pair, name and name2 fill the two name slots, and "And" is reset to a
                // white "&". This overrides anything the single-name branch wrote.
                if (popUpList[count].name2 != null)
                {
                    canvasObjectInstruction.transform.Find("Name").GetComponent<Text>().color = popUpList[count].color;
                    canvasObjectInstruction.transform.Find("Name").GetComponent<Text>().text = popUpList[count].name;

                    canvasObjectInstruction.transform.Find("Name2").GetComponent<Text>().color = popUpList[count].color2;
                    canvasObjectInstruction.transform.Find("Name2").GetComponent<Text>().text = popUpList[count].name2;

                    canvasObjectInstruction.transform.Find("And").GetComponent<Text>().color = Color.white;
                    canvasObjectInstruction.transform.Find("And").GetComponent<Text>().text = "&";
                    canvasObjectInstruction.transform.Find("Name").gameObject.SetActive(true);
                    canvasObjectInstruction.transform.Find("Name2").gameObject.SetActive(true);
                }

                canvasObjectInstruction.transform.Find("Message").GetComponent<Text>().text = popUpList[count].message;
                // The "PopUp" trigger moves the animator out of "Hidden", which holds back the
                // next entry until the animation returns there.
                GetComponent<Animator>().SetTrigger("PopUp");
                count++;
            }
            yield return new WaitForSeconds(1f);
        }
        popUpList.Clear();
        isPopUpListRunning = false;
    }

}
