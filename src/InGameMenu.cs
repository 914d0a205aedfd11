/*
 * Runs the in-game HUD as one instance that survives scene loads. It recomputes the run score
 * every frame from the cell and distance labels, pauses and resumes through Time.timeScale, and
 * drives the revive offer, game over and popup screens. Revive starts the ReviveMessage coroutine,
 * which banks the run's cells, shows a priced offer and counts down in real time. ActivateRevive,
 * an ad started through ActivateUnityAds and ended in ActivateReviveFromAds, or the countdown's
 * end then decides between revival and GameOver. GameOver and MainMenu write run results through
 * PlayerPrefs and Score, with cellsBanked and gameOverCalled keeping cells and distance from being
 * counted twice.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using PreviewLabs;
using Soomla.Vungle;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class InGameMenu : MonoBehaviour {

    /// <summary>
    /// Set by the first Awake and returned by Instance; other scripts such as LoadingScreen reach
    /// the HUD through it.
    /// </summary>
    private static InGameMenu instance;


    /// <summary>
    /// Time scale saved by Revive and GameOver, and put back when the revive offer ends or a revive
    /// is granted.
    /// </summary>
    private float timeScale;


    /// <summary>
    /// Last nonzero time scale seen before a pause; GameResume falls back to 1 while it is still 0.
    /// </summary>
    private float timeScaleBeforePause;


    public bool gamePaused;


    public GameObject pausePanel;



    private bool confirmationActive;


    public GameObject confirmationPanel;


    public GameObject revivePanel;


    public GameObject healthPanel;


    public GameObject meterPanel;


    public GameObject fuelLevelPanel;


    public GameObject gameOver;



    // This run's cells that a revive offer has already added to the balance.
    private long cellsBanked;

    /// <summary>
    /// Set by GameOver so that MainMenu does not record distance and high score a second time;
    /// cleared by MainMenu and Reload.
    /// </summary>
    private bool gameOverCalled;



    public Image reviveCountDown;


    /// <summary>
    /// Length of the revive offer in real seconds.
    /// </summary>
    public float reviveCountDownTimer = 7f;


    public Slider healthBar;


    public Text healthBarText;


    public Slider fuelLevel;

    public Image shieldDisplay;


    public Image magnetDisplay;


    public Image skyBridgeDisplay;


    public Image InvincibleDisplay;


    /// <summary>
    /// Multiplier for the next revive price: 1 keeps the price, and each paid revive adds 1.
    /// </summary>
    private float reviveCounter;


    public Text reviveFor;


    public Text youHave;


    private float popupDuration = 3f;


    public GameObject popupPanel;


    public Text pouupMessageLabel;


    private bool countDownEnd;


    private string popupMessage;


    private float popupTime;


    /// <summary>
    /// This field and lastRunCells keep the last GameOver's figures for the text that ShareScore
    /// posts.
    /// </summary>
    private long lastRunDistance;


    private long lastRunCells;



    public Text currentDistanceIndicator;


    public static long currentRunDistance;



    public Text inGameCellsText;


    public static long currentRunCells;


    public GameObject UnityAdsButton;


    /// <summary>
    /// Set when an ad is started from the revive offer, so the countdown's end neither hides the
    /// offer nor calls GameOver.
    /// </summary>
    public bool AdvertisementClicked;


    /// <summary>
    /// Set when the ad finishes; it lets ActivateRevive revive without checking or charging cells.
    /// </summary>
    private bool AdvertisementWatched;


    public bool saveWhenReady;


    /// <summary>
    /// Recomputed every frame in Update; GameOver saves it and compares it with the stored best.
    /// </summary>
    private long thisRunScore;


    public Text inGameScore;


    /// <summary>
    /// Returns the instance registered in Awake, or adds a new one on a fresh GameObject named
    /// InGameMenu when none exists yet.
    /// </summary>
    public static InGameMenu Instance
    {
        get
        {
            if (instance == null)
            {
                Debug.LogWarning("No singleton exists! Creating new one.");
                GameObject go = new GameObject("InGameMenu");
                instance = go.AddComponent<InGameMenu>();
            }

            return instance;
        }
    }


    // Use this for initialization
    void Awake()
    {
        saveWhenReady = true;
        // The first instance survives scene loads; a later copy is removed with its GameObject,
        // so its HUD does not stay in the scene.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            if (instance != this)
            {
                Debug.LogWarning("A singleton already exists! Destroying new one.");
                Destroy(gameObject);
            }
        }
    }
    void Start()
    {
        // A counter of 1 makes the first revive offer keep the price already set in reviveFor.
        reviveCounter = 1f;
        timeScale = Time.timeScale;
        cellsBanked = 0;
        gameOverCalled = false;
        DeactivateAllPanels();
    }

    /// <summary>
    /// Hides every overlay and the fuel gauge but leaves healthPanel and meterPanel as they are,
    /// since OnLevelWasLoaded picks those per scene; LoadingScreen calls this while a level loads.
    /// </summary>
    public void DeactivateAllPanels()
    {
        pausePanel.SetActive(false);
        confirmationPanel.SetActive(false);
        revivePanel.SetActive(false);
        gameOver.SetActive(false);
        popupPanel.SetActive(false);
        fuelLevelPanel.SetActive(false);
    }

    void OnLevelWasLoaded(int level)
    {
        // The Space_Fighter scene shows the fuel gauge instead of the health and meter panels;
        // every other scene shows the reverse.
        if (Application.loadedLevelName == "Space_Fighter")
        {
            fuelLevelPanel.SetActive(true);
            healthPanel.SetActive(false);
            meterPanel.SetActive(false);
        }
        else
        {
            fuelLevelPanel.SetActive(false);
            healthPanel.SetActive(true);
            meterPanel.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Escape toggles the pause only when no confirmation is open, the game-over panel is
        // hidden and no level is loading.
        if (Input.GetKeyDown(KeyCode.Escape) && confirmationActive == false && gameOver.activeSelf == false
            && Application.isLoadingLevel == false)
        {
            if (gamePaused == false)
            {
                GamePause();
            }
            else if (gamePaused == true)
            {
                GameResume();
            }
        }

        // Score = (10 + experience) × 5 × cells + distance, parsed from the labels, so both must
        // hold whole numbers. Example: experience 1 (the default when unset), 4 cells and 120 m
        // give 11 × 20 + 120 = 340.
        thisRunScore = (10 + PlayerPrefs.GetLong(HashIDs.PlayerExperience, 1) ) * (5 * long.Parse(inGameCellsText.text))
                        + long.Parse(currentDistanceIndicator.text);
        inGameScore.text = "" + thisRunScore;
    }

    public void GamePause()
    {
        // ActivateUnityAds also hooks GamePause to the ad start event; it unhooks itself here, so
        // it pauses for that one ad only.
        if(SoomlaVungle.OnVungleAdStart != null)
            SoomlaVungle.OnVungleAdStart -= GamePause;
        
        if (gamePaused == false && gameOver.activeSelf == false)
        {
            gamePaused = true;
            // While time is already stopped, as during the revive offer, the earlier scale is kept
            // so that GameResume does not restore 0.
            if (Time.timeScale != 0)
                timeScaleBeforePause = Time.timeScale;
            Time.timeScale = 0;
            pausePanel.SetActive(true);
        }
    }

    public void GameResume()
    {
        gamePaused = false;
        if (timeScaleBeforePause == 0)
            timeScaleBeforePause = 1f;
        Time.timeScale = timeScaleBeforePause;
        pausePanel.SetActive(false);
    }

    public void MainMenu()
    {
        // The cells that ReviveMessage already banked this run are not added a second time.
        Score.AddCells(long.Parse(inGameCellsText.text) - cellsBanked);

        // Without a game over, the run's distance and cells are recorded here with the same score
        // formula as Update; after GameOver they are already recorded.
        if (gameOverCalled == false)
        {
            PlayerPrefs.SetLong(HashIDs.PlayerDistance, Mathf.CeilToInt(long.Parse(currentDistanceIndicator.text)));
            PlayerPrefs.SetLong(HashIDs.InGameCells, long.Parse(inGameCellsText.text));
            Score.SetHighScore((10 + PlayerPrefs.GetLong(HashIDs.PlayerExperience, 1) ) * (5 * PlayerPrefs.GetLong(HashIDs.InGameCells, 0))
                              + PlayerPrefs.GetLong(HashIDs.PlayerDistance, 0));
            Score.AddDistance(PlayerPrefs.GetLong(HashIDs.PlayerDistance, 0));
        }
        // The per-run counters and flags are cleared before the scene change so the next run starts
        // from zero.
        InGameMenu.Instance.inGameCellsText.text = "0";
        PlayerPrefs.SetLong(HashIDs.PlayerDistance, 0);
        PlayerPrefs.SetLong(HashIDs.InGameCells, 0);
        cellsBanked = 0;
        gameOverCalled = false;
        reviveCounter = 1f;

        Time.timeScale = 1f;
        // GameResume clears the pause flag and pause panel before scene index 1 is loaded.
        GameResume();
        Application.LoadLevel(1);
    }

    public void ShowConfirmPopup()
    {
        confirmationPanel.SetActive(true);
        confirmationActive = true;
    }

    /// <summary>
    /// Closes the confirmation and pause panels, then leaves for the main menu through MainMenu.
    /// </summary>
    public void ConfirmYes()
    {
        confirmationActive = false;
        confirmationPanel.SetActive(false);
        pausePanel.SetActive(false);
        saveWhenReady = true;
        MainMenu();
    }

    public void ConfirmNo()
    {
        confirmationActive = false;
        confirmationPanel.SetActive(false);
    }

    private bool reviveSkipped;
    /// <summary>
    /// Ends the ReviveMessage countdown on its next frame, which then handles the end as a timeout.
    /// </summary>
    public void SkipRevive()
    {
        reviveSkipped = true;
    }

    /// <summary>
    /// Starts the revive offer. In SkyBridgeBonus there is no offer: time is restored and the
    /// Loading scene loads the stored level from before the sky bridge, or this level when none is
    /// stored.
    /// </summary>
    public void Revive()
    {
        AdvertisementWatched = false;
        AdvertisementClicked = false;
        // The offer runs by name, so StopCoroutine stops the ReviveMessage that is already running.
        StopCoroutine("ReviveMessage");

        if (Application.loadedLevelName == "SkyBridgeBonus")
        {
            Time.timeScale = 1f;
            LoadingScreen.levelIndex = PlayerPrefs.GetInt(HashIDs.LevelBeforeSkyBridge, Application.loadedLevel);
            Application.LoadLevel("Loading");
        }
        else
        {
            // The current scale is saved so that the offer's end or a revive can put it back; time
            // then stops for the offer.
            timeScale = Time.timeScale;
            Time.timeScale = 0f;
            StartCoroutine("ReviveMessage");
        }
    }

    private IEnumerator ReviveMessage()
    {
        reviveSkipped = false;
        // This run's cells not yet banked are banked before the offer is shown, so the balance in
        // youHave already includes them.
        long cells = long.Parse(inGameCellsText.text);
        Score.AddCells(cells - cellsBanked);
        cellsBanked = cells;
        revivePanel.SetActive(true);
        youHave.text = "" + PlayerPrefs.GetLong(HashIDs.PlayerCellsAmount);
        // Each offer multiplies the price by reviveCounter, which grows after every paid revive and
        // is spent here, so an offer after an ad revive keeps the price. The product is written
        // back only while it stays below 5000, so the price stops growing at that point.
        if (float.Parse(reviveFor.text) * reviveCounter < 5000)
        {
            reviveFor.text = "" + float.Parse(reviveFor.text) * reviveCounter;
        }
        reviveCounter = 1f;

        // The countdown uses real time because Time.timeScale is 0 during the offer.
        float start = Time.realtimeSinceStartup;
        float currentRealTime = Time.realtimeSinceStartup;
        bool pausedWhileInTimer = false;
        while (currentRealTime < start + reviveCountDownTimer && reviveSkipped == false)
        {
            // The fill runs from 1 down to 0; for example, 3.5 s into a 7 s offer it is 0.5.
            reviveCountDown.fillAmount = 1f - (currentRealTime - start) / reviveCountDownTimer;

            if (gamePaused == false)
            {
                if (pausedWhileInTimer == true)
                {
                    pausedWhileInTimer = false;
                    // A pause freezes currentRealTime, and on resume start moves forward by the
                    // paused span. Example: start 100, paused at 102, resumed at 105 gives start
                    // 103, leaving 5 of the 7 seconds.
                    start += Time.realtimeSinceStartup - currentRealTime;
                }

                currentRealTime = Time.realtimeSinceStartup;
            }
                

            if(gamePaused == true)
            {
                pausedWhileInTimer = true;
            }
            // The ad button is shown only while SoomlaVungle.HasAds returns true.
            UnityAdsButton.SetActive(SoomlaVungle.HasAds());
            yield return null;
        }

        // When an ad was started, the offer stays open and the ad's end handler takes over.
        if(AdvertisementClicked == false)
        {
            revivePanel.SetActive(false);
            Time.timeScale = timeScale;
            // Game over follows only when the player is still dead after the countdown.
            if (ThirdPersonUserControl.Instance.playerDead == true)
                if(AdvertisementClicked == false)
                    GameOver();
            StopCoroutine("ReviveMessage");
        }

    }

    /// <summary>
    /// Marks the offer as handled by an ad, plays the ad, and hooks GamePause to its start and
    /// ActivateReviveFromAds to its end; each handler unhooks itself when called.
    /// </summary>
    public void ActivateUnityAds(bool FromRevive)
    {
        AdvertisementClicked = true;
        SoomlaVungle.PlayAd(null, false);
        SoomlaVungle.OnVungleAdStart += GamePause;
        SoomlaVungle.OnVungleAdEnd += ActivateReviveFromAds;
    }

    public void ActivateRevive()
    {
        {
            // The balance must be strictly greater than the price, so a balance equal to it is
            // refused; a watched ad skips the check.
            if (PlayerPrefs.GetLong(HashIDs.PlayerCellsAmount) > long.Parse(reviveFor.text) || AdvertisementWatched == true)
            {
                StopCoroutine("ReviveMessage");
                Debug.Log("ActivateRevive");
                if (AdvertisementWatched == false)
                {
                    // Paying raises reviveCounter to 2. With a price of 1000, the next offer asks
                    // 2000, then 4000; 8000 would reach 5000, so the price stays at 4000.
                    reviveCounter++;
                    Score.SubtractCells(long.Parse(reviveFor.text));
                }
                ThirdPersonUserControl.Instance.RecoverDamage(100);
                ThirdPersonUserControl.Instance.playerDead = false;
                ThirdPersonUserControl.Instance.playerControl = true;

                if (Application.loadedLevel == 7 || Application.loadedLevel == 8)
                {
                    ThirdPersonUserControl.Instance.CallPowerUpDelayEffectMissile();
                }

            }
            else
            {
                AddPopupMessage("You don't have enough cells!\n Check out the store.", popupDuration);
                GameOver();
            }
        }
        // After a refusal, GameOver has already overwritten timeScale with 0, so time stays
        // stopped behind the game-over screen; after a revive, the scale saved by Revive comes
        // back.
        Time.timeScale = timeScale;
        Debug.Log("timeScale" + timeScale + " " + Time.timeScale);
        revivePanel.SetActive(false);
        StopCoroutine("ReviveMessage");
        AdvertisementWatched = false;
        AdvertisementClicked = false;
    }

    /// <summary>
    /// Called once when the ad ends. It revives the player but leaves revivePanel open and time
    /// stopped; with AdvertisementWatched set, a following ActivateRevive closes them without
    /// charging cells.
    /// </summary>
    public void ActivateReviveFromAds()
    {
        AdvertisementWatched = true;
        SoomlaVungle.OnVungleAdEnd -= ActivateReviveFromAds;
        StopCoroutine("ReviveMessage");
        ThirdPersonUserControl.Instance.RecoverDamage(100);
        ThirdPersonUserControl.Instance.playerDead = false;
        ThirdPersonUserControl.Instance.playerControl = true;
        if (Application.loadedLevel == 7 || Application.loadedLevel == 8)
        {
            ThirdPersonUserControl.Instance.CallPowerUpDelayEffectMissile();
        }
    }

    /// <summary>
    /// Stops time, saves this run's distance and cells to PlayerPrefs, passes the score to Score,
    /// and fills the GameOverPanel labels and record badges.
    /// </summary>
    public void GameOver()
    {
        gameOverCalled = true;
        timeScale = Time.timeScale;
        Time.timeScale = 0f;
        PlayerPrefs.SetLong(HashIDs.PlayerDistance, Mathf.CeilToInt(long.Parse(currentDistanceIndicator.text)));
        PlayerPrefs.SetLong(HashIDs.InGameCells, long.Parse(inGameCellsText.text));
        // Compared before Score.SetHighScore runs, so the badge reflects the best single-run score
        // stored before this run.
        bool isHighScore = thisRunScore > PlayerPrefs.GetLong(HashIDs.ScoreInOneRun, 0);
        Score.SetHighScore(thisRunScore);
        gameOver.SetActive(true);
        gameOver.GetComponent<GameOverPanel>().cells.text = "Collected: " + PlayerPrefs.GetLong(HashIDs.InGameCells, 0);
        gameOver.GetComponent<GameOverPanel>().totalCells.text = "Total: " + PlayerPrefs.GetLong(HashIDs.PlayerCellsAmount, 0);
        gameOver.GetComponent<GameOverPanel>().distance.text = "Distance: " + PlayerPrefs.GetLong(HashIDs.PlayerDistance, 0) + " m";
        gameOver.GetComponent<GameOverPanel>().score.text = "High Score: " + PlayerPrefs.GetLong(HashIDs.PlayerScoreValue, 0);
        // Distance is added to the total before the total label is read, so the shown total
        // includes this run.
        Score.AddDistance(PlayerPrefs.GetLong(HashIDs.PlayerDistance, 0));
        gameOver.GetComponent<GameOverPanel>().totalDistance.text = "Total: " + PlayerPrefs.GetLong(HashIDs.TotalDistance, 0) + " m";
        bool isNewLongestRun = Score.UpdateLongestRun(PlayerPrefs.GetLong(HashIDs.PlayerDistance, 0));
        gameOver.GetComponent<GameOverPanel>().newLongestDistance.gameObject.SetActive(isNewLongestRun);
        bool isNewMaxAmountCells = Score.UpdateMaxColelctedCells(PlayerPrefs.GetLong(HashIDs.InGameCells, 0));
        gameOver.GetComponent<GameOverPanel>().newCollectedCells.gameObject.SetActive(isNewMaxAmountCells);
        gameOver.GetComponent<GameOverPanel>().newHighScore.gameObject.SetActive(isHighScore);
        
        lastRunDistance = PlayerPrefs.GetLong(HashIDs.PlayerDistance, 0);
        lastRunCells = PlayerPrefs.GetLong(HashIDs.InGameCells, 0);

        // Each GameOver call adds one played game.
        PlayerPrefs.SetLong(HashIDs.TotalPlayedGames, PlayerPrefs.GetLong(HashIDs.TotalPlayedGames, 0) + 1);
    }

    /// <summary>
    /// Shows the message for popupDuration, set to 5 seconds here and measured in real time, so it
    /// also works while time is stopped.
    /// </summary>
    public void AddPopupMessage(string message, float duration)
    {
        popupMessage = message;
        popupTime = Time.realtimeSinceStartup;
        popupDuration = 5f;
        StartCoroutine(DrawPopupMessage());
    }

    IEnumerator DrawPopupMessage()
    {
        popupPanel.SetActive(true);
        pouupMessageLabel.text = popupMessage;
        // popupTime is a shared field, so a newer message extends the wait of coroutines already
        // running, and they all close the panel together.
        while (Time.realtimeSinceStartup < popupTime + popupDuration)
        {
            yield return null;
        }
        if (popupPanel.gameObject.activeSelf == true)
        {
            popupPanel.SetActive(false);
        }
    }

    IEnumerator CountDownTimer(float countDownDuration)
    {
        // A near-zero scale almost stops the game while the on-screen count runs in real time.
        Time.timeScale = 0.001f;
        countDownEnd = false;
        popupPanel.gameObject.SetActive(true);
        pouupMessageLabel.text = popupMessage;
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + countDownDuration)
        {
            // Elapsed / duration runs from 0 to 1, so this shows 3 for the first half and 2 for
            // the second; with a 2 s duration, 3 for one second, then 2.
            pouupMessageLabel.text = "" + Mathf.RoundToInt(3 - ((Time.realtimeSinceStartup - start) / countDownDuration));
            yield return null;
        }
        // A final "1" is shown for 1.5 real seconds, then normal time returns.
        start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + 1.5)
        {
            pouupMessageLabel.text = "1";
            yield return null;
        }
        Time.timeScale = 1f;
        if (popupPanel.gameObject.activeSelf == true)
        {
            popupPanel.gameObject.SetActive(false);
            countDownEnd = true;
        }

    }

    public void ShareScore()
    {
        FacebookIntegration.Instance.FeedLinkCaption = "I just ran " + lastRunDistance + " meters and collected " + lastRunCells + " cells in a single run ! Can you beat it?";
        FacebookIntegration.Instance.FeedPicture = "http://www.game-studio.example/wp-content/uploads/2014/11/512x512-Border-Round-Edges-compressed.png";
        FacebookIntegration.Instance.FeedLinkName = "Checkout my Space Rush greatness!";
        FacebookIntegration.Instance.FeedLink = "https://play.google.com/store/apps/details?id=com.selvarel.spacerush";

        // When the player is not logged in, the login is started and this call waits for
        // OnLoggedIn to post. It is unregistered first, so the share is posted only once.
        SpaceRushEventManager.OnLoggedIn -= ShareScore;
        if (FB.IsLoggedIn)
        {
            FacebookIntegration.Instance.CallFBFeed();
        }
        else
        {
            SpaceRushEventManager.OnLoggedIn += ShareScore;
            FacebookIntegration.Instance.CallFBInit();
        }
    }

    void ShareScoreCallback()
    {

    }

    /// <summary>
    /// Clears the same per-run state as MainMenu, without banking cells or recording the run. It
    /// then reloads this level through the Loading scene, which loads LoadingScreen.levelIndex.
    /// </summary>
    public void Reload()
    {
        InGameMenu.Instance.inGameCellsText.text = "0";
        PlayerPrefs.SetLong(HashIDs.PlayerDistance, 0);
        PlayerPrefs.SetLong(HashIDs.InGameCells, 0);
        cellsBanked = 0;
        gameOverCalled = false;
        reviveCounter = 1f;
        GameResume();
        saveWhenReady = true;
        LoadingScreen.levelIndex = Application.loadedLevel;
        Application.LoadLevel("Loading");
    }

    /// <summary>
    /// The label set here is what Update and GameOver parse for the run's distance.
    /// </summary>
    public void UpdateDistanceDisplay(long newDistance)
    {
        currentRunDistance = newDistance;
        currentDistanceIndicator.text = "" + currentRunDistance;
    }

    /// <summary>
    /// Removes a pending share handler so that a login after this object is disabled does not post.
    /// </summary>
    void OnDisable()
    {
        SpaceRushEventManager.OnLoggedIn -= ShareScore;
    }

    public void DoWork()
    {
        Debug.Log("InGameMenu is doing the dirty work.");
    }

    /// <summary>
    /// Example: a slider value of 0.372 gives CeilToInt(37.2) = 38, shown as 38%.
    /// </summary>
    public void UpdateHealthBarText()
    {
        if (healthBarText != null)
        {
            healthBarText.text = Mathf.CeilToInt(healthBar.value * 100) + "%";
        }
    }



    void OnApplicationPause(bool pauseStatus)
    {
        // Check the pauseStatus to see if we are in the foreground
        // or background
        if (pauseStatus)
        {
            //we are in background
            GamePause();
            // Going to the background pauses the game and flushes PlayerPrefs, so values set
            // during the run are written out.
            PlayerPrefs.Flush();
        }
        else if (!pauseStatus)
        {
            //we are in foreground
        }
    }
}
