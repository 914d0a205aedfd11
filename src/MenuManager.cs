using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Soomla.Vungle;
using UnityEngine.EventSystems;

/// <summary>
/// Menu scene controller: character browsing and buying, audio toggle, video ad gating, social
/// login prompts, progress resets and timed pop-up messages.
/// </summary>
public class MenuManager : MonoBehaviour {

	private float timeScale;
	public int currentCharacter;

	public GameObject[] characters;
	public GameObject characterSelectButton;
	public GameObject characterActive;

	public Text[] characterPropertiesDisplay;
	public Toggle audioON;

    public GameObject exitPanel;

	public GameObject StorePanel;

    // Facebook components conneted to MenuManager
    public Text fBUserName;
    public RawImage fBUserProfilePicture;

    public GameObject facebookPanel;

    public GameObject highScoreUIGrid;
    public GameObject highScoreUIItem;

    public ScrollableList scrollableList;

    public GameObject facebookLoginPanel;

    /* Custom PopUp message(on screen displays messages) */
    private string popupMessage;
    private float popupTime;
    private float popupDuration = 3f;
    public GameObject popupMessagePanel;
    public Text popupMessageText;

    /// <summary>
    /// Order matters here: first-run defaults are written before any value below is read, so the
    /// later reads see the seeded keys rather than fallbacks.
    /// </summary>
    void Start () {

        // This if over here controls if the first run of the game is in action
        // if the first run is true - then reset the game - so along the time we move the game 
        // we can reset the game at any point.
        if( PreviewLabs.PlayerPrefs.GetInt(HashIDs.SavedFirstRun, 0) == 0 ) {

            // When game is played the first time - run this and reset the game.
            // from now on the first run 
            PreviewLabs.PlayerPrefs.SetInt(HashIDs.SavedFirstRun, 1);
            // ResetProgress only fills keys that are missing for score and flags, but always
            // rewrites power-up costs, levels and durations.
            ResetProgress();

            Debug.Log("Resetting");
        }

        // This if over here controls if the button states are saved
        if (!PreviewLabs.PlayerPrefs.HasKey(HashIDs.AudioON))
         {
             // On a missing key the toggle keeps its scene state; only a saved value is pushed
             // back into the UI.
             PreviewLabs.PlayerPrefs.SetBool(HashIDs.AudioON, true);
         }
         else 
         {
             audioON.isOn = PreviewLabs.PlayerPrefs.GetBool(HashIDs.AudioON, true);
         }

        // This ifs control the Vungle Video Ad visability

        if (PreviewLabs.PlayerPrefs.GetLong(HashIDs.NumberOfActivatedAds, 1) > 1000) {
             PreviewLabs.PlayerPrefs.SetLong(HashIDs.NumberOfActivatedAds, 1);
        }
        else
        { // track the number of activated Video ads so far - we need for a sequence on the Vungle video appereinces
            // Counts menu starts; ShowAdWhenReady and the login panel test this value against
            // their show frequencies.
            PreviewLabs.PlayerPrefs.SetLong(HashIDs.NumberOfActivatedAds, PreviewLabs.PlayerPrefs.GetLong(HashIDs.NumberOfActivatedAds, 1) + 1);
        }

        // This if checks if the player is already logged in to facebook - if not then it shows a fb login popup.
        if( PreviewLabs.PlayerPrefs.GetBool(HashIDs.LoggedInToFacebook,false) )
        {
            FacebookIntegration.Instance.CallFBInit();
        }
        else if(!PreviewLabs.PlayerPrefs.GetBool(HashIDs.LoggedInToFacebook,false) && PreviewLabs.PlayerPrefs.GetLong(HashIDs.NumberOfActivatedAds, 1) % HashIDs.FBPanelShowFrequency == 0)
        {
            facebookLoginPanel.SetActive(true);
        }


        popupMessagePanel.SetActive(false);

        /* this gets the selected character saved 
         */
        if (PreviewLabs.PlayerPrefs.HasKey("CurrentSelectedCharacter"))
        {
            currentCharacter = PreviewLabs.PlayerPrefs.GetInt("CurrentSelectedCharacter", 0);
        }
        else 
        {
            currentCharacter = 0; PreviewLabs.PlayerPrefs.SetInt("CurrentSelectedCharacter", 0);
        }
		// Character 0 keeps its scene unlocked state, so there is always a playable character.
		for (int i = 0; i < characters.Length; i++)
		{
            // an exception has to be stated here to enable the standard character for the player to play with!
            // in any case the first standard character should be always unlocked so that the player will be always able to play.
            if (i > 0)
            {
                characters[i].gameObject.GetComponent<CharacterProperties>().unlocked = PreviewLabs.PlayerPrefs.GetBool("PlayerUnlockedCharacter" + i, false);
            }

            characters[i].gameObject.SetActive(false);               
  
			// Re-activating the current character inside the loop is harmless; only the selected
			// one ends up active once the loop finishes.
			characters[currentCharacter].gameObject.SetActive(true);
		}

        UpdateSelectButtonState(currentCharacter);
		UpdateCharacterProperties (currentCharacter);


        // if Removed ADS are not active playe the ad
        if (!PreviewLabs.PlayerPrefs.GetBool(HashIDs.RemoveAds, false))
        {
            // This will show the ad as soon as Soomla has it cached and ready!
            Soomla.Vungle.SoomlaVungle.OnVungleHasAds += ShowAdWhenReady;
        }
	}

    void FixedUpdate()
    {

        // Retries the profile picture load every physics step until the placeholder texture named
        // "nothing" has been replaced.
        if (fBUserProfilePicture.texture.name == "nothing" && FB.IsLoggedIn) {
            FacebookIntegration.Instance.CallLoadPicture();
            Debug.Log("Load picture ...");
        }
    }

	public void ShowAdWhenReady(){
		// The ad plays only on starts where the counter is a multiple of AdsShowFrequency; the
		// default here is 0, while Start reads with 1.
		if (SoomlaVungle.HasAds () && PreviewLabs.PlayerPrefs.GetLong(HashIDs.NumberOfActivatedAds, 0) % HashIDs.AdsShowFrequency == 0 && !PreviewLabs.PlayerPrefs.GetBool(HashIDs.RemoveAds, false) )
        {
			SoomlaVungle.PlayAd(null, true);
			SoomlaVungle.OnVungleHasAds -= ShowAdWhenReady;
		}
	}

	// The ad handler sits on a static event, so it leaves with this menu.
	void OnDestroy(){
		SoomlaVungle.OnVungleHasAds -= ShowAdWhenReady;
	}

    /// <summary>
    /// Flushes saved prefs before quitting and skips both while a level is still loading.
    /// </summary>
    public void ExitGame()
    {
        if (!Application.isLoadingLevel)
        {
            // This is for saving!
            PreviewLabs.PlayerPrefs.Flush();

            Application.Quit();
        }
    }

    /// <summary>
    /// Toggling the panel off and on runs its children's OnEnable again, so each ShoppingItem
    /// reloads its saved values.
    /// </summary>
    public void RefreshStorePanel()
    {
        StorePanel.SetActive(false);
        StorePanel.SetActive(true);
    }

    public void AudioToggle(Toggle state)
    {
        PreviewLabs.PlayerPrefs.SetBool(HashIDs.AudioON, state.isOn);

        if (state.isOn) {
            MasterAudio.UnmuteEverything();
        }
        else
        {
            MasterAudio.MuteEverything();
        }


    }


	/// <summary>
	/// Steps forward through the characters, wrapping from the last to index 0. Only the previewed
	/// index changes; the saved selection does not.
	/// </summary>
	public void NextCharacter()
	{
		characters[currentCharacter].gameObject.SetActive(false);
		
		currentCharacter++;
		if (currentCharacter < characters.Length) {
			characters[currentCharacter].gameObject.SetActive(true);
		
		} else {
			currentCharacter = 0;
			characters[currentCharacter].gameObject.SetActive(true);
		}
        UpdateSelectButtonState(currentCharacter);
		UpdateCharacterProperties (currentCharacter);
	}
	
	/// <summary>
	/// Steps backward, wrapping from index 0 to the last character.
	/// </summary>
	public void PreviousCharacter()
	{
		
		characters[currentCharacter].gameObject.SetActive(false);
		
		currentCharacter--;
		if (currentCharacter >= 0) {
			characters[currentCharacter].gameObject.SetActive(true);
		} else {
			currentCharacter = characters.Length -1 ;
			characters[currentCharacter].gameObject.SetActive(true);
		}
        UpdateSelectButtonState(currentCharacter);
		UpdateCharacterProperties (currentCharacter);
       
	}

    /// <summary>
    /// Stores the previewed character as the selection and marks the game state for saving.
    /// </summary>
    public void SelectCharacter()
    {
        PreviewLabs.PlayerPrefs.SetInt("CurrentSelectedCharacter", currentCharacter);

        UpdateSelectButtonState(currentCharacter);

		InGameMenu.Instance.saveWhenReady = true;



    }

	/// <summary>
	/// The select button shows only for an unlocked character that is not already selected; the
	/// active marker shows only for the selected one.
	/// </summary>
	public void UpdateSelectButtonState(int currentChar)
	{

		if (currentChar == PreviewLabs.PlayerPrefs.GetInt("CurrentSelectedCharacter", currentCharacter) || ! characters[currentChar].GetComponent<CharacterProperties>().unlocked)
        {
            characterSelectButton.gameObject.SetActive(false);

        }
        else {
			characterSelectButton.gameObject.SetActive(true);
		}

		if (currentChar == PreviewLabs.PlayerPrefs.GetInt("CurrentSelectedCharacter", currentCharacter)){
			characterActive.gameObject.SetActive(true);
		}
		else
		{
			characterActive.gameObject.SetActive(false);
		}
		
		
	}

	/// <summary>
	/// Slot 0 shows the price and its parent is hidden once the character is owned; slot 1 always
	/// shows the name.
	/// </summary>
	public void UpdateCharacterProperties(int currentChar)
	{

		if (characters [currentChar].GetComponent<CharacterProperties> ().unlocked) {
			characterPropertiesDisplay[0].transform.parent.gameObject.SetActive(false);
		}
		else                                                             
		{
			characterPropertiesDisplay[0].transform.parent.gameObject.SetActive(true);
			characterPropertiesDisplay[0].text = "" + characters [currentChar].GetComponent<CharacterProperties> ().cost;
		}
		
		characterPropertiesDisplay[1].text = "" + characters [currentChar].GetComponent<CharacterProperties> ().characterName;

	}

	/// <summary>
	/// Buys the previewed character with cells. The balance must be strictly greater than the cost,
	/// so an exact balance is not enough.
	/// </summary>
	public void BuyCharacter()
	{


		if (PreviewLabs.PlayerPrefs.GetLong("PlayerCellsAmount") > characters [currentCharacter].GetComponent<CharacterProperties> ().cost) {

            PreviewLabs.PlayerPrefs.SetLong(HashIDs.BoughtCharacters, PreviewLabs.PlayerPrefs.GetLong(HashIDs.BoughtCharacters, 0) + 1);

			Score.SubtractCells(characters [currentCharacter].GetComponent<CharacterProperties> ().cost);
			
			characters[currentCharacter].GetComponent<CharacterProperties>().unlocked = true;
			PreviewLabs.PlayerPrefs.SetBool("PlayerUnlockedCharacter" + currentCharacter, true);

			UpdateSelectButtonState (currentCharacter);
			UpdateCharacterProperties (currentCharacter);

			InGameMenu.Instance.saveWhenReady = true;
		} else {
			AddPopupMessage ("You don't have enough Cells! Checkout the store.", 2.5f);
		}
 
		
	}

    public void ScrollBarCellsSection() {

    }

    /// <summary>
    /// The Text must hold a plain integer, or int.Parse throws.
    /// </summary>
    public void IncreaseDistance(Text distance)
    {
        Score.AddDistance(int.Parse(distance.text));
        Score.UpdateXP();
    }

	public void IncreaseCells(Text cells)
	{
		Score.AddCells(int.Parse(cells.text));
		Score.UpdateCells();
	}


    /*
     * This resets values only when the values are null when the game runs for the fist time
     * */
    public void ResetProgress()
    { 
        if (!PreviewLabs.PlayerPrefs.HasKey(HashIDs.PlayerScoreValue))
        {
            PreviewLabs.PlayerPrefs.SetLong(HashIDs.PlayerScoreValue, 0);
        }

        Score.UpdateScore();

        if (!PreviewLabs.PlayerPrefs.HasKey(HashIDs.PlayerCellsAmount))
        {
            PreviewLabs.PlayerPrefs.SetLong(HashIDs.PlayerCellsAmount, 0);
        }

        Score.UpdateCells();

        if (!PreviewLabs.PlayerPrefs.HasKey(HashIDs.TotalDistance))
        {
            PreviewLabs.PlayerPrefs.SetLong(HashIDs.TotalDistance, 0);
        }

        Score.UpdateDistance();

        if (!PreviewLabs.PlayerPrefs.HasKey(HashIDs.PlayerExperience))
        {
            PreviewLabs.PlayerPrefs.SetLong(HashIDs.PlayerExperience, 1);
        }

        Score.UpdateXP();


        if (!PreviewLabs.PlayerPrefs.HasKey(HashIDs.LongestRun))
        {
            PreviewLabs.PlayerPrefs.SetLong(HashIDs.LongestRun, 0);
        }
        if (!PreviewLabs.PlayerPrefs.HasKey(HashIDs.MaxCollectedCells))
        {
            PreviewLabs.PlayerPrefs.SetLong(HashIDs.MaxCollectedCells, 0);
        }
        if (!PreviewLabs.PlayerPrefs.HasKey(HashIDs.CurrentSelectedCharacter))
        {
            PreviewLabs.PlayerPrefs.SetInt(HashIDs.CurrentSelectedCharacter, 0);
        }

        // Uses the character count from ThirdPersonUserControl, not this menu's array; index 0 is
        // skipped because it is never locked.
        for (int i = 0; i < ThirdPersonUserControl.Instance.characters.Length; i++)
        {
            if (i > 0 && !PreviewLabs.PlayerPrefs.HasKey("PlayerUnlockedCharacter" + i) )
            {
                PreviewLabs.PlayerPrefs.SetBool("PlayerUnlockedCharacter" + i, false);
            }
        }

        string[] powerups = { "Shield", "Magnet", "Health", "SlowMO", "Fighter", "SkyBridge", "Invincible" };


        // All power-ups start at cost 200, level 1, multiplier 2 and 10 seconds; the lines after
        // this loop then override some of them.
        for (int i = 0; i < powerups.Length; i++)
        {

            PreviewLabs.PlayerPrefs.SetString(powerups[i] + "Cost", "200");
            PreviewLabs.PlayerPrefs.SetFloat(powerups[i] + "Level", 1);
            PreviewLabs.PlayerPrefs.SetInt(powerups[i] + "CostMultiplier", 2);
            PreviewLabs.PlayerPrefs.SetFloat(powerups[i] + "Duration", 10);
        }

        // Health is overridden to cost 500 and 2 seconds.
        PreviewLabs.PlayerPrefs.SetString("HealthCost", "500");
        PreviewLabs.PlayerPrefs.SetFloat("HealthLevel", 1);
        PreviewLabs.PlayerPrefs.SetInt("HealthCostMultiplier", 2);
        PreviewLabs.PlayerPrefs.SetFloat("HealthDuration", 2);


        PreviewLabs.PlayerPrefs.SetFloat("FighterDuration", 20); 
        PreviewLabs.PlayerPrefs.SetFloat("SkyBridgeDuration", 20);


        if (!PreviewLabs.PlayerPrefs.HasKey(HashIDs.RemoveAds))
        {
            PreviewLabs.PlayerPrefs.SetBool(HashIDs.RemoveAds, false);
        }
        if (!PreviewLabs.PlayerPrefs.HasKey(HashIDs.DoubleYourCells))
        {
            PreviewLabs.PlayerPrefs.SetBool(HashIDs.DoubleYourCells, false);
        }
        if (!PreviewLabs.PlayerPrefs.HasKey(HashIDs.LoggedInToGoogle))
        {
            PreviewLabs.PlayerPrefs.SetBool(HashIDs.LoggedInToGoogle, false);
        }

    }


    /*
     * This resets the values no matter is they are null or not
     * */
    public void OverWriteProgress() {

        PreviewLabs.PlayerPrefs.SetLong(HashIDs.PlayerScoreValue, 0);
        Score.UpdateScore();

        PreviewLabs.PlayerPrefs.SetLong(HashIDs.PlayerCellsAmount, 0);
        Score.UpdateCells();

        PreviewLabs.PlayerPrefs.SetLong(HashIDs.TotalDistance, 0);
        Score.UpdateDistance();

        PreviewLabs.PlayerPrefs.SetLong(HashIDs.PlayerExperience, 1);
        Score.UpdateXP();



        PreviewLabs.PlayerPrefs.SetLong(HashIDs.LongestRun, 0);
        PreviewLabs.PlayerPrefs.SetLong(HashIDs.MaxCollectedCells, 0);
        PreviewLabs.PlayerPrefs.SetInt(HashIDs.CurrentSelectedCharacter, 0);


        for (int i = 0; i < ThirdPersonUserControl.Instance.characters.Length; i++)
        {
            
            if (i > 0)
            {
                PreviewLabs.PlayerPrefs.SetBool("PlayerUnlockedCharacter" + i, false);
            }
        }


        string[] powerups = { "Shield", "Magnet", "Health", "SlowMO", "Fighter", "SkyBridge", "Invincible" };


		for (int i = 0; i < powerups.Length; i++)
		{
            PreviewLabs.PlayerPrefs.SetString(powerups[i] + "Cost", "200");
            PreviewLabs.PlayerPrefs.SetFloat(powerups[i] + "Level", 1);
            PreviewLabs.PlayerPrefs.SetInt(powerups[i] + "CostMultiplier", 2);
            PreviewLabs.PlayerPrefs.SetFloat(powerups[i] + "Duration", 10);
		}

		PreviewLabs.PlayerPrefs.SetString("HealthCost", "500");
		PreviewLabs.PlayerPrefs.SetFloat("HealthLevel", 1);
		PreviewLabs.PlayerPrefs.SetInt("HealthCostMultiplier", 2);
		PreviewLabs.PlayerPrefs.SetFloat("HealthDuration", 2);
		PreviewLabs.PlayerPrefs.SetFloat("FighterDuration", 20);
		PreviewLabs.PlayerPrefs.SetFloat("SkyBridgeDuration", 20);




        PreviewLabs.PlayerPrefs.SetBool(HashIDs.RemoveAds, false);
        PreviewLabs.PlayerPrefs.SetBool(HashIDs.DoubleYourCells, false);
        PreviewLabs.PlayerPrefs.SetBool(HashIDs.LoggedInToGoogle, false);

        PreviewLabs.PlayerPrefs.SetInt(HashIDs.UnlockedWorlds, 1);

 
    }

    public void OnApplicationQuit()
    {



    }

    


    /*
     * Adding a popup message with duration when called.
     * */
    public void AddPopupMessage(string message, float duration)
    {

        popupMessage = message;
        popupTime = Time.realtimeSinceStartup;
        popupDuration = duration;
        StopCoroutine("DrawPopupMessage");
        StartCoroutine("DrawPopupMessage");
    }


    /*
     * The actual drawing of the popup message
     * */
    IEnumerator DrawPopupMessage()
    {
        popupMessagePanel.SetActive(true);
        popupMessageText.text = popupMessage;

        // A newer message stops the earlier coroutine, so only the newest one hides the panel.
        yield return new WaitForSeconds(popupDuration);

        if (popupMessagePanel.activeSelf)
        {
            popupMessagePanel.SetActive(false);
        }


    }


    private void Update()
    {

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The back or Escape key toggles the exit panel open and closed.
            exitPanel.SetActive(! exitPanel.activeSelf);
            
        }
    }

    public void XPHelp() {

        string xp = "" + (PreviewLabs.PlayerPrefs.GetLong(HashIDs.TotalDistance, 0) /  (1000 * PreviewLabs.PlayerPrefs.GetLong(HashIDs.PlayerExperience, 1) ) );


        // Only the total distance is shown; xp is computed but never displayed.
        AddPopupMessage("Total Distance: " + PreviewLabs.PlayerPrefs.GetLong(HashIDs.TotalDistance, 0) + " m", 3);
    }


    public void FBMainDisplay()
    {
   
        FacebookIntegration.Instance.CallHighScore();
    }

    // Linked to the HighScore Food FB item button challenge
    public void FBChallengeFriend(HighScoreUIItem friendItem) 
    { 
        FacebookIntegration.Instance.AppRequestChallengeFriends(friendItem.friendId);
    }

    // Linked to the profile panel on the left side
    public void FBLogout() {
        FacebookIntegration.Instance.CallFBLogout();
    }

    // Linked to on the Facebook Share panel
    public void FBInviteFriends()
    { 
        FacebookIntegration.Instance.CallAppRequestAsFriendSelector();
    }

    // Temp function intergrated into New Game button - to reset the score value running
    public void ResetScoreValue() {

        // Sets the running score to the score of a single run.
        PreviewLabs.PlayerPrefs.SetLong(HashIDs.PlayerScoreValue, PreviewLabs.PlayerPrefs.GetLong(HashIDs.ScoreInOneRun, 0));
    }

}// End of MenuManager
