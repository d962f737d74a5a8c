/*
 * Drives the arcade level-select menu. Awake either hides a one-time info panel or shows it in the
 * chosen language, then rebuilds CommonValues.sArcadeActiveList from every level whose state is 0;
 * Start labels, colors and enables each "ArcadeLevelN" button from CommonValues.iArcadeStateArray.
 * Until button 0 of any player dismisses the panel in Update and sets
 * CommonValues.bSceneInfoArray[13], the click handlers do nothing. ClickArcadeButton selects a
 * level only while none is selected, or deselects one, and saves; ClickOkButton turns the
 * selection into player, round and level settings in CommonValues before loading the game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CanvasArcadeController : MonoBehaviour {
    /// <summary>
    /// Awake treats element 0 as the English info panel and element 1 as the German one; every
    /// element is hidden on dismissal.
    /// </summary>
    public GameObject[] canvasObjectArray;

    Color colorSelected = new Color(0.3f, 0.6f, 0.6f, 1f);
    Color colorUnselected = new Color(0.1f, 0.2f, 0.2f, 1f);
    /// <summary>
    /// Blocked and unavailable share one color; buttons in those two states differ only in whether
    /// they stay interactable.
    /// </summary>
    Color colorBlocked = new Color(0.1f, 0.1f, 0.1f, 1f);
    Color colorUnavailable = new Color(0.1f, 0.1f, 0.1f, 1f);

    private GameObject okButtonObj;
    private GameObject backButtonObj;

    private AudioManager audioManager;
    private CanvasScenelessController canvasScenelessController;

   // Use this for initialization
    void Awake()
    {
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
        canvasScenelessController = GameObject.Find("CanvasSceneless").GetComponent<CanvasScenelessController>();
        okButtonObj = GameObject.Find("OkButton");
        backButtonObj = GameObject.Find("BackButton");
        // This flag is set once the info panel is dismissed, so coming back to the scene skips the
        // panel and hands input to the menu at once.
        if(CommonValues.bSceneInfoArray[13])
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

            canvasObjectArray[0].transform.Find("Info").gameObject.GetComponent<Text>().text = "TAKE ON DIFFERENT CHALLENGES AND UNLOCK NEW LEVELS";
            canvasObjectArray[1].transform.Find("Info").gameObject.GetComponent<Text>().text = "STELLE DICH VERSCHIEDENER HERAUSFORDERUNGEN UND SCHALTE NEUE LEVEL FREI";

            // The confirm line asks for a touch when CommonValues.bPlayWithoutCircl is set,
            // otherwise for the "C" key.
            if(CommonValues.bPlayWithoutCircl)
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

        // build a list off all active arcade games
        CommonValues.sArcadeActiveList.Clear();
        // Level numbers start at 1 while iArcadeStateArray starts at 0, so level i reads entry i -
        // 1; the names built here must match the button names that Start and ClickArcadeButton
        // use.
        for (int i = 1; i <= CommonValues.iMaxNumberOfGameMods; i++)
        {
            if (CommonValues.iArcadeStateArray[i - 1] == 0)
            {
                CommonValues.sArcadeActiveList.Add("ArcadeLevel" + i.ToString());
            }
        }
    }

	// Use this for initialization
	void Start()
	{
        for(int i = 1; i <= CommonValues.iMaxNumberOfGameMods; i++)
        {
            // Each button is found by name, so the scene needs ArcadeLevel1 to ArcadeLevelN for N
            // = iMaxNumberOfGameMods, each with a child named Text; its label comes from
            // sArcadeList.
            GameObject.Find("ArcadeLevel" + i.ToString()).transform.Find("Text").GetComponent<Text>().text = CommonValues.sArcadeList[i - 1];

            // State 0 is selected, 1 selectable but not selected, 2 blocked yet still clickable,
            // and any other value shows as unavailable with the button disabled.
            if (CommonValues.iArcadeStateArray[i - 1] == 0)
            {
                GameObject.Find("ArcadeLevel" + i.ToString()).GetComponent<Image>().color = colorSelected;
                GameObject.Find("ArcadeLevel" + i.ToString()).GetComponent<Button>().interactable = true;
            }
            else if (CommonValues.iArcadeStateArray[i - 1] == 1)
            {
                GameObject.Find("ArcadeLevel" + i.ToString()).GetComponent<Image>().color = colorUnselected;
                GameObject.Find("ArcadeLevel" + i.ToString()).GetComponent<Button>().interactable = true;
            }
            else if (CommonValues.iArcadeStateArray[i - 1] == 2)
            {
                GameObject.Find("ArcadeLevel" + i.ToString()).GetComponent<Image>().color = colorBlocked;
                GameObject.Find("ArcadeLevel" + i.ToString()).GetComponent<Button>().interactable = true;
            }
            else
            {
                GameObject.Find("ArcadeLevel" + i.ToString()).GetComponent<Image>().color = colorUnavailable;
                GameObject.Find("ArcadeLevel" + i.ToString()).GetComponent<Button>().interactable = false;
            }


        }
    }
	// Update is called once per frame
	void Update()
	{
        // Dismissal is checked only while the panel is up and no pop-up is open; button 0 of any
        // player index counts.
        if (!CommonValues.bSceneInfoArray[13] && !CommonValues.bPopUpActive)
        {
            for (int i = 0; i < CommonValues.MaxNumberOfPlayers; i++)
            {
                if (CirCl.GetButtonDown(i, 0))
                {
                    for (int ii = 0; ii < canvasObjectArray.Length; ii++)
                    {
                        canvasObjectArray[ii].gameObject.SetActive(false);
                    }

                    audioManager.playMaskDisapear();

                    // ClickOkButton, ClickBackButton and ClickArcadeButton all check this flag, so
                    // setting it unlocks them.
                    CommonValues.bSceneInfoArray[13] = true;
                    CirCl.uiControl = true;
                }
            }
        }

    }
    /// <summary>
    /// Makes the OK button clickable, gives it focus and shows it.
    /// </summary>
    private void activateOkButton()
    {
        okButtonObj.GetComponent<Button>().interactable = true;
        okButtonObj.GetComponent<Button>().Select();
        okButtonObj.GetComponent<Button>().gameObject.SetActive(true);
    }

	/// <summary>
	/// Resets slot 0 as the mode-1 player named from sPlayerNames[0] and slots 1 to
	/// number_of_player as mode-2 "COM i" players, then zeroes every team's counts; slots above
	/// number_of_player keep their earlier values.
	/// </summary>
	private void SetPlayerParameter(int number_of_player)
	{
        CommonValues.PlayerParameterArray[0].index = 1;
        CommonValues.PlayerParameterArray[0].name = CommonValues.sPlayerNames[0];
        CommonValues.PlayerParameterArray[0].state = 0;
        CommonValues.PlayerParameterArray[0].score = 0;
        CommonValues.PlayerParameterArray[0].score_ranking = 0;
        CommonValues.PlayerParameterArray[0].death_ranking = 0;
        CommonValues.PlayerParameterArray[0].ranking_last_game = 0;
        CommonValues.PlayerParameterArray[0].mode = 1;
        CommonValues.PlayerParameterArray[0].team = 0;
        CommonValues.PlayerParameterArray[0].team_score = 0;
        CommonValues.PlayerParameterArray[0].team_ranking = 0;
        CommonValues.PlayerParameterArray[0].team_score_last_game = 0;
        CommonValues.PlayerParameterArray[0].team_ranking_last_game = 0;

        // com_count rises on every pass, even for slots that are skipped, so slot i always gets
        // index i + 1; e.g. slot 3 gets index 4.
        int com_count = 2;
		// The loop ends at MaxNumberOfPlayers - 1, so a count larger than the available slots is
		// cut there.
		for (int i = 1; i < CommonValues.MaxNumberOfPlayers; i++)
		{
            if (i <= number_of_player)
            {
                CommonValues.PlayerParameterArray[i].index = com_count;
                CommonValues.PlayerParameterArray[i].name = "COM " + i.ToString();
                CommonValues.PlayerParameterArray[i].state = 0;
                CommonValues.PlayerParameterArray[i].score = 0;
                CommonValues.PlayerParameterArray[i].score_ranking = 0;
                CommonValues.PlayerParameterArray[i].death_ranking = 0;
                CommonValues.PlayerParameterArray[i].ranking_last_game = 0;
                CommonValues.PlayerParameterArray[i].mode = 2;
                CommonValues.PlayerParameterArray[i].team = 0;
                CommonValues.PlayerParameterArray[i].team_score = 0;
                CommonValues.PlayerParameterArray[i].team_ranking = 0;
                CommonValues.PlayerParameterArray[i].team_score_last_game = 0;
                CommonValues.PlayerParameterArray[i].team_ranking_last_game = 0;
            }
            com_count++;
        }
        // Team counts start from zero for the next scene; addActivePlayer raises active_member
        // again only in GameMode 2.
        for (int i = 0; i < CommonValues.MaxNumberOfTeams; i++)
        {
            CommonValues.TeamParameterArray[i].member = 0;
            CommonValues.TeamParameterArray[i].active_member = 0;
        }
    }
	/// <summary>
	/// Settings come from the first entry of sArcadeActiveList, which must exist. Levels 1 to 3 use
	/// one COM, 4 to 6 three, 7 to 9 seven; levels 3, 6 and 9 play three rounds, the rest one;
	/// GameLevel is 0 for levels 1 to 3, 1 for 4 to 6, 2 for 7 and 8, and 3 for 9. Any other name
	/// leaves everything unchanged.
	/// </summary>
	private void SetArcadeParameter()
	{
        if (CommonValues.sArcadeActiveList[0] == "ArcadeLevel1")
		{
			SetPlayerParameter(1);
            CommonValues.iNumberOfRounds = 0;
            CommonValues.iMaxNumberOfRounds = 1;
            CommonValues.GameLevel = 0;

        }
        else if (CommonValues.sArcadeActiveList[0] == "ArcadeLevel2")
		{
			SetPlayerParameter(1);
            CommonValues.iNumberOfRounds = 0;
            CommonValues.iMaxNumberOfRounds = 1;
            CommonValues.GameLevel = 0;

        }
        else if (CommonValues.sArcadeActiveList[0] == "ArcadeLevel3")
		{
			SetPlayerParameter(1);
            CommonValues.iNumberOfRounds = 0;
            CommonValues.iMaxNumberOfRounds = 3;
            CommonValues.GameLevel = 0;
        }
        else if (CommonValues.sArcadeActiveList[0] == "ArcadeLevel4")
        {
            SetPlayerParameter(3);
            CommonValues.iNumberOfRounds = 0;
            CommonValues.iMaxNumberOfRounds = 1;
            CommonValues.GameLevel = 1;

        }
        else if (CommonValues.sArcadeActiveList[0] == "ArcadeLevel5")
        {
            SetPlayerParameter(3);
            CommonValues.iNumberOfRounds = 0;
            CommonValues.iMaxNumberOfRounds = 1;
            CommonValues.GameLevel = 1;

        }
        else if (CommonValues.sArcadeActiveList[0] == "ArcadeLevel6")
        {
            SetPlayerParameter(3);
            CommonValues.iNumberOfRounds = 0;
            CommonValues.iMaxNumberOfRounds = 3;
            CommonValues.GameLevel = 1;
        }
        else if (CommonValues.sArcadeActiveList[0] == "ArcadeLevel7")
        {
            SetPlayerParameter(7);
            CommonValues.iNumberOfRounds = 0;
            CommonValues.iMaxNumberOfRounds = 1;
            CommonValues.GameLevel = 2;

        }
        else if (CommonValues.sArcadeActiveList[0] == "ArcadeLevel8")
        {
            SetPlayerParameter(7);
            CommonValues.iNumberOfRounds = 0;
            CommonValues.iMaxNumberOfRounds = 1;
            CommonValues.GameLevel = 2;

        }
        else if (CommonValues.sArcadeActiveList[0] == "ArcadeLevel9")
        {
            SetPlayerParameter(7);
            CommonValues.iNumberOfRounds = 0;
            CommonValues.iMaxNumberOfRounds = 3;
            CommonValues.GameLevel = 3;
        }
        
    }
	public void ClickOkButton()
	{
		// Parameters must be set before the load, because the next scene reads them from
		// CommonValues.
		// OK does nothing while no level is selected.
		if (CommonValues.bSceneInfoArray[13] && CommonValues.sArcadeActiveList.Count > 0)
		{
            SetArcadeParameter();
            // With GameMode 1 the team branch of addActivePlayer in the game scene, which needs
            // GameMode 2, is not taken.
            CommonValues.GameMode = 1;
            CommonMethods.countNumberOfPlayer();
            SceneManager.LoadScene(CommonValues.sSceneArray[14]);
		}
	}
	public void ClickBackButton()
	{
        if (CommonValues.bSceneInfoArray[13])
		{
            // Returns to the first scene of sSceneArray.
            SceneManager.LoadScene(CommonValues.sSceneArray[0]);
		}
	}
    public void ClickArcadeButton(GameObject button)
    {
        // Ignored until the info panel is gone and while a pop-up is open.
        if (CommonValues.bSceneInfoArray[13] && !CommonValues.bPopUpActive)
        {
            // get number of game mode from obj name
            string number = "";
            // Every digit in the button name is joined in order, so "ArcadeLevel7" gives 7; the
            // name must hold at least one digit, as System.Convert.ToInt32 throws a
            // FormatException on an empty string.
            char[] c = button.name.ToCharArray();
            for (int i = 0; i < c.Length; i++)
            {
                if (char.IsDigit(c[i]))
                {
                    number += c[i];
                }
            }

            CommonValues.sGameItem = "Arcade";
            CommonValues.iGameItem = System.Convert.ToInt32(number);

            // A level in state 1 is selected only when no level is selected yet, so another one
            // must be deselected first; a level in state 0 is deselected; states 2 and above stay
            // as they are.
            if (CommonValues.iArcadeStateArray[CommonValues.iGameItem - 1] == 1 && CommonValues.sArcadeActiveList.Count < 1)
            {
                CommonValues.iArcadeStateArray[CommonValues.iGameItem - 1] = 0;
                CommonValues.sArcadeActiveList.Add("ArcadeLevel" + CommonValues.iGameItem.ToString());
                button.GetComponent<Image>().color = colorSelected;
                audioManager.playSpinningWheelStop();
            }
            else if (CommonValues.iArcadeStateArray[CommonValues.iGameItem - 1] == 0)
            {
                CommonValues.iArcadeStateArray[CommonValues.iGameItem - 1] = 1;
                CommonValues.sArcadeActiveList.Remove("ArcadeLevel" + CommonValues.iGameItem.ToString());
                button.GetComponent<Image>().color = colorUnselected;
            }
            // The selection state is saved after every accepted click, including ones that changed
            // nothing.
            canvasScenelessController.SavePurchaseData();
        }
    }
}
