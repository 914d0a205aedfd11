/*
 * Drives the player of a lane-based runner. Arrow keys (on every platform but Android) and
 * TouchKit swipes become lane, jump and slide requests. Each FixedUpdate combines the heading, the
 * forward speed v and the sideways value h into a world move vector and passes it to
 * ThirdPersonCharacter.Move. Update eases the player toward the target lane, keeps a distance
 * counter running in a coroutine, watches health for death and drives the power-up fill bars and
 * glow blinking. Power-ups arrive through trigger entry and are dispatched by tag. Their
 * coroutines set and later restore the static playerState string, which the per-frame methods
 * read. InitializeScene, called from Start, fills the cached references those methods use, so it
 * must run first.
 */
using System.Collections;
using UnityEngine;

// this script provides user input, which is then fed to the ThirdPersonCharacter component.

[RequireComponent(typeof(ThirdPersonCharacter))]
public class ThirdPersonUserControl : MonoBehaviour
{
    /// <summary>
    /// The kept component. It is set by the first Awake, or lazily by the Instance getter.
    /// </summary>
    private static ThirdPersonUserControl instance;
    public static ThirdPersonUserControl Instance
    {
        get
        {
            // When no instance exists, a fresh GameObject gets the component. Because of
            // RequireComponent, Unity also adds a ThirdPersonCharacter to it. AddComponent runs
            // Awake at once, so the new object is already marked DontDestroyOnLoad when it is
            // returned.
            if (instance == null)
            {
                Debug.LogWarning("No singleton exists! Creating new one.");
                GameObject go = new GameObject("ThirdPersonUserControl");
                instance = go.AddComponent<ThirdPersonUserControl>();
            }

            return instance;
        }
    }

    void Awake()
    {
        // The first instance survives scene loads, and any later one is removed with its
        // GameObject.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Debug.LogWarning("A singleton already exists! Destroying new one.");
            Destroy(gameObject);
        }

        // This runs for every instance, including a duplicate just passed to Destroy, because
        // Destroy only takes effect later in the frame.
        PreviewLabs.PlayerPrefs.SetBool(HashIDs.VersionUpdate11, true);
    }

    public void DoWork()
    {
        Debug.Log("ThirdPersonUserControl is doing the dirty work.");
    }

    public bool walkByDefault;
    public Transform cam;
    public Transform camPos;
    public bool lookInCameraDirection = true;
    /// <summary>
    /// Forward speed used to build move. It is runSpeed while control is on, 0 while control is off
    /// or the game is frozen, and 2.5 while traveling.
    /// </summary>
    private float v = 8f;
    private float runSpeed = 8f;
    public float speedIncrease = 0.01f;
    public float missileControlSpeed = 90.1f;
    public float missileControlSmooth = 3f;
    /// <summary>
    /// Lane width. The lanes are -shiftAmount, 0 and +shiftAmount, so the default gives -2, 0 and 2
    /// around currentPlayerOffset.
    /// </summary>
    public float shiftAmount = 2f;

    /* Variable to store the maximum variance from the relative direction that 
     * the user can deviate whilst still having the direction change count. */
    private float _allowedVariance = 10f;
    /* Variable to store the minimum distance to have moved before the direction
     * of the swipe can be calculated. */
    private float _minimumDistance = 15f;
    public float hoverLevel = 1f;  //height the player hovers above the ground
    public float hoverLevelModified;
    /// <summary>
    /// Margin used by the flyPlayer exit test in FixedUpdate.
    /// </summary>
    public float distanceVariance = 5f;
    public float lowesetLevel;
    private float lowLevelDistance = 1000f; //lowest recorded distance to ground  set high so that it will be replaced
    /// <summary>
    /// Highest downward raycast distance recorded while flyPlayer is on. A value of 0 means no
    /// reading has been taken yet.
    /// </summary>
    private float hiLevelDistance = 0f;
    private float distanceToGround;
    private float distanceToCeiling;
    public float hoverForce = 10f;
    public bool switchToTwoLevels = false;
    /// <summary>
    /// Seconds of real time a power-up lasts. PlayerStateUpdate overwrites it from stored per-type
    /// durations, with the current value as the fallback, so a missing key keeps whatever the
    /// previous power-up set.
    /// </summary>
    private float powerupDuration = 10f; //how long it lasts
    public GameObject FlyPlayerGround;
    public GameObject specialGlowPlane;
    private UnityEngine.UI.Image shieldDisplay;
    public Material shieldCollectionMaterial;
    private UnityEngine.UI.Image magnetDisplay;
    public Material magnetCollectionMaterial;
    private UnityEngine.UI.Image InvincibleDisplay;
    public Transform magnetCollider;
    private UnityEngine.UI.Text currentDistanceIndicator;
    public GameObject missileCollection;
    /// <summary>
    /// Seconds the glow stays on, then off, while it blinks near the end of a power-up.
    /// </summary>
    public float onTime = 0.2f;
    public float offTime = 0.2f;
    /// <summary>
    /// Health on a 0 to 100 scale. The health bar shows health / 100.
    /// </summary>
    public float health = 100;
    private int m_layerMask;
    public static float spaceCraftLevelTimer = 0;  //count up to this time

    /// <summary>
    /// Fraction of the power-up still left, starting at 1. Update lowers it by deltaTime /
    /// powerupDuration, so with a duration of 10 it reaches 0.5 after 5 seconds of scaled time.
    /// </summary>
    public float timeleft; //how long left on time
    private float timerBlink;
    public AudioClip deathClip;
    private float timer;                            // Timer for counting up to the next reset.
    private float resetAfterDeathTime = 5f;         // How long to wait after the character dies before the level resets.

    private float timeScaleBeforeMissile;

    public bool playerDead;  //cache bool (active when player is dead)
    public bool playerControl;
    public bool playerTraveling;
    /// <summary>
    /// One of Forward, Right, Left or Back. ForceLanePosition turns any other value back into
    /// Forward.
    /// </summary>
    public static string currentPlayerDirection;
    /// <summary>
    /// Track centre on the sideways axis. It comes from the x or z position of the last turn
    /// trigger entered.
    /// </summary>
    public float currentPlayerOffset;
    public float turnSmooth = 1f;   // How fast the player turns to the new direction.
    public Camera mainCamera;
    public Camera StarTrooperCamera;
    private AutoCam autoCam;
    private Camera currentCamera;
    public GameObject starTrooperLevel;

    public LevelGenerator levelGenerator;
    private float runDistance;
    private Vector3 deltaMovement;
    private Vector3 lastPosition;
    private float cumulatedDistance = 0;
    /// <summary>
    /// Guards against starting a second copy of CumulatedDistance. OnDisable and InitializeScene
    /// clear it, and Update then starts the coroutine again.
    /// </summary>
    public bool distanceTravelledCoroutineStarted = false;
    /// <summary>
    /// Sideways part of the move. A lane change sets it to ±2, and ForceLanePosition eases it back
    /// to 0 once the lane is reached.
    /// </summary>
    public float h;
    /// <summary>
    /// While true, FixedUpdate pins the player at hoverLevel and samples the ground distance until
    /// the exit test passes.
    /// </summary>
    public bool flyPlayer = false;

    private ThirdPersonCharacter character;
    /// <summary>
    /// Index into characters for the model spawned by InitializeScene.
    /// </summary>
    public int currentCharacter; //track currentCharacter in game so I can update animations on change
    public GameObject[] characters;
    private GameObject characterModel;
    public Avatar[] avatars;
    private Transform thisTransform;

    private CapsuleCollider capsuleCollider;

    public bool crouch;

    public static float currentLane; //positive numbers move right, neagative go left , zero is neutral
    public Vector3 move;  // the world-relative desired move direction
    private bool jump;
    /// <summary>
    /// Unlike jump, it is not cleared after each Move call. Only InitializeScene and the traveling
    /// and two-level missile branches of FixedUpdate reset it.
    /// </summary>
    public static bool slide;

    public TKSwipeRecognizer recognizer;

    public static string playerState;
    private Vector3 lookPos;

    void OnDestroy()
    {
    }

    void OnDisable()
    {
        // This stops the coroutine by its string name, which matches the string-form start in
        // Update.
        StopCoroutine("CumulatedDistance");
        distanceTravelledCoroutineStarted = false;
    }

    /// <summary>
    /// Puts the player back in its start state: it rebuilds the swipe input, reloads the selected
    /// character model and hides every power-up display.
    /// </summary>
    public void InitializeScene()
    {
        playerTraveling = false;
        // All recognizers are removed first, so calling this again does not stack a second swipe
        // handler.
        TouchKit.removeAllGestureRecognizers();
        recognizer = new TKSwipeRecognizer((TKSwipeDirection.Left | TKSwipeDirection.Right | TKSwipeDirection.Down | TKSwipeDirection.Up), _allowedVariance, _minimumDistance);
        recognizer.gestureRecognizedEvent += (r) => detectedSwipe(r.completedSwipeDirection);
        TouchKit.addGestureRecognizer(recognizer);

        capsuleCollider = GetComponent<CapsuleCollider>();
        shieldDisplay = InGameMenu.Instance.shieldDisplay;
        magnetDisplay = InGameMenu.Instance.magnetDisplay;
        InvincibleDisplay = InGameMenu.Instance.InvincibleDisplay;
        autoCam = AutoCam.Instance;

        // The saved character is used when present. Otherwise 0 is chosen and stored, so later
        // reads find the key.
        if (PreviewLabs.PlayerPrefs.HasKey(HashIDs.CurrentSelectedCharacter))
        {
            currentCharacter = PreviewLabs.PlayerPrefs.GetInt(HashIDs.CurrentSelectedCharacter, 0);
        }
        else
        {
            currentCharacter = 0;
            PreviewLabs.PlayerPrefs.SetInt(HashIDs.CurrentSelectedCharacter, 0);
        }

        thisTransform = transform; //helps speed things up, player always runs forward
        currentPlayerDirection = "Forward";
        currentPlayerOffset = 0f;
        playerControl = true;
        playerDead = false;
        timeleft = 0f;

        currentCamera = mainCamera;
        InGameMenu.Instance.healthBar.value = health / 100f;

        lowLevelDistance = 1000f; //lowest recorded distance to ground  set high so that it will be replaced
        hiLevelDistance = 0f;

        slide = false;
        jump = false;

        v = runSpeed;
        h = 0;

        // This adds 100 only when health is below 100. At 100 or more, RecoverDamage returns
        // without any change.
        RecoverDamage(100); //Start health at 100

        playerDead = false;
        currentLane = 0f;
        currentPlayerDirection = "Forward";
        playerState = "Normal";
        // The start pose is (0, 0, 12), facing world forward, which matches the Forward heading
        // with offset 0 and lane 0.
        transform.position = new Vector3(0f, 0, 12f);
        transform.rotation = Quaternion.identity;

        currentPlayerOffset = 0f;
        playerControl = true;
        // Stopping the counter and clearing the flag makes Update start a fresh count from 0 on
        // its next frame with control.
        StopCoroutine("CumulatedDistance");
        distanceTravelledCoroutineStarted = false;


        if (FlyPlayerGround != null)
        {
            FlyPlayerGround.SetActive(false);
        }

        missileCollection.SetActive(false);

        character = GetComponent<ThirdPersonCharacter>();

        // The model from an earlier call is destroyed, so only one model is ever parented here.
        if (characterModel != null)
        {
            Destroy(characterModel);
        }

        // The saved index must be inside characters, or this line throws.
        characterModel = Instantiate(characters[currentCharacter].gameObject);

        characterModel.transform.parent = gameObject.transform;
        characterModel.transform.localPosition = Vector3.zero;
        characterModel.SetActive(true);

        // The root Animator takes the new model's avatar, so animations drive the rig that was
        // just spawned.
        gameObject.GetComponent<Animator>().avatar = characterModel.GetComponent<Animator>().avatar;

        capsuleCollider.isTrigger = false;
        jump = false;
        slide = false;
        if (specialGlowPlane)
        { specialGlowPlane.gameObject.SetActive(false); }
        if (magnetCollider)
        { magnetCollider.gameObject.SetActive(false); }
        // All power-up UI is hidden. The coroutines switch each display on again when their effect
        // starts.
        shieldDisplay.transform.parent.gameObject.SetActive(false);
        magnetDisplay.transform.gameObject.SetActive(false);
        shieldDisplay.transform.gameObject.SetActive(false);
        InvincibleDisplay.transform.gameObject.SetActive(false);
        InGameMenu.Instance.skyBridgeDisplay.gameObject.SetActive(false);
        InGameMenu.Instance.reviveFor.text = "300";
    }

    void Start()
    {
        InitializeScene();
    }

    void Update()
    {
        // Keyboard input is read on every platform except Android. Swipes arrive separately
        // through the recognizer event.
        if (Application.platform != RuntimePlatform.Android)
        {
            detectedKey();
        }

        // Lane easing and distance tracking happen only while the player is alive and in control.
        if (health > 0 && playerControl)
        {
            ForceLanePosition();
            if (!distanceTravelledCoroutineStarted)
            {
                StartCoroutine("CumulatedDistance");
            }
        }

        // Any health at or below 0.1 counts as death. The playerDead check makes PlayerDying run
        // once per death.
        if (health <= .1 && !playerDead)
        {
            health = 0;
            PlayerDying();
        }

        // This uses scaled deltaTime. At a deltaTime of 0.02 and a duration of 10, each frame
        // removes 0.002. Coroutines resume after Update, so the missile coroutine's own fill value
        // replaces the one written here for InvincibleDisplay.
        if (timeleft > 0)
        {
            timeleft -= Time.deltaTime / powerupDuration;
            shieldDisplay.fillAmount = timeleft;
            magnetDisplay.fillAmount = timeleft;
            InvincibleDisplay.fillAmount = timeleft;

        }

        else
        {
            // With no time left, the renderer is switched back on. The glow object itself is
            // hidden by the coroutines.
            specialGlowPlane.GetComponent<Renderer>().enabled = true;
        }

        // In the last 30% of a power-up, the glow toggles every onTime or offTime seconds. With
        // 0.2 for each, that is 2.5 on/off cycles a second.
        if (timeleft < .3f)
        {

            timerBlink = timerBlink + Time.deltaTime; //used timerBlink so On/Off works

            // SwitchBeam zeroes timerBlink, so the second test cannot also fire in the same frame.
            if ((specialGlowPlane.GetComponent<Renderer>().enabled == true) && timerBlink >= onTime)
            {
                SwitchBeam();
            }

            if ((specialGlowPlane.GetComponent<Renderer>().enabled == false) && timerBlink >= offTime)
            {
                SwitchBeam();
            }

        } //end of timeCheck used for blinking


        if (playerState == "SpaceCraftCollection" && !playerControl)
        {
            GetComponent<Rigidbody>().useGravity = false;
            // Gravity is off and height is held at 2 while the stay lasts (control is off).
            // FreezMainGame(false) turns gravity back on.
            thisTransform.position = new Vector3(thisTransform.position.x, 2, thisTransform.position.z);
        }
    }

    public void OnApplicationQuit()
    {
    }

    /// <summary>
    /// Samples the position every 0.1 s of scaled time and adds the straight-line gap to the total.
    /// The display gets the total rounded up, so 12.1 shows as 13.
    /// </summary>
    private IEnumerator CumulatedDistance()
    {
        Vector3 previousPosition = transform.position;
        // The body runs up to its first yield inside StartCoroutine, so the flag is already true
        // when Update returns.
        distanceTravelledCoroutineStarted = true;
        cumulatedDistance = 0;

        while (true)
        {
            cumulatedDistance += (transform.position - previousPosition).magnitude;
            InGameMenu.Instance.UpdateDistanceDisplay(Mathf.CeilToInt(cumulatedDistance));
            previousPosition = transform.position;
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Eases the sideways coordinate toward offset plus or minus lane. The sign is chosen so that a
    /// positive lane is always on the player's right: facing +z, right is +x (offset + lane);
    /// facing +x, right is -z (offset - lane); facing -x it is offset + lane; facing -z it is
    /// offset - lane.
    /// </summary>
    private void ForceLanePosition()
    {
        switch (currentPlayerDirection)
        {
            case "Forward":
                // Each frame closes deltaTime × 3 of the remaining gap, for example 6% at a
                // deltaTime of 0.02.
                thisTransform.position = Vector3.Lerp(thisTransform.position, new Vector3(currentPlayerOffset + currentLane, thisTransform.position.y, thisTransform.position.z), Time.deltaTime * 3);
                // The lane counts as reached once the gap to the target rounds to zero. Until then h
                // keeps its sideways push.
                if (Mathf.Approximately(Mathf.Round(thisTransform.position.x - (currentPlayerOffset + currentLane)), 0f))
                {
                    // At a deltaTime of 0.02 the factor is 2. Mathf.Lerp clamps it to 1, so h
                    // drops straight to 0.
                    h = Mathf.Lerp(h, 0f, Time.deltaTime * 100f);
                }
                break;

            case "Right":
                thisTransform.position = Vector3.Lerp(thisTransform.position, new Vector3(thisTransform.position.x, thisTransform.position.y, currentPlayerOffset - currentLane), Time.deltaTime * 3);
                if (Mathf.Approximately(Mathf.Round(thisTransform.position.z - (currentPlayerOffset - currentLane)), 0f))
                {
                    h = Mathf.Lerp(h, 0f, Time.deltaTime * 100f);
                }
                break;

            case "Left":
                thisTransform.position = Vector3.Lerp(thisTransform.position, new Vector3(thisTransform.position.x, thisTransform.position.y, currentPlayerOffset + currentLane), Time.deltaTime * 3);
                if (Mathf.Approximately(Mathf.Round(thisTransform.position.z - (currentPlayerOffset + currentLane)), 0f))
                {
                    h = Mathf.Lerp(h, 0f, Time.deltaTime * 100f);
                }
                break;

            case "Back":
                thisTransform.position = Vector3.Lerp(thisTransform.position, new Vector3(currentPlayerOffset - currentLane, thisTransform.position.y, thisTransform.position.z), Time.deltaTime * 3);
                if (Mathf.Approximately(Mathf.Round(thisTransform.position.x - (currentPlayerOffset - currentLane)), 0f))
                {
                    h = Mathf.Lerp(h, 0f, Time.deltaTime * 100f);
                }
                break;

            default:
                currentPlayerDirection = "Forward";
                break;
        }
    }

    //==================
    void SwitchBeam()
    {
        // The blink timer is zeroed on every toggle, so each on or off phase is measured from the
        // switch.
        timerBlink = 0; //i want onTime and offTime reset
        specialGlowPlane.GetComponent<Renderer>().enabled = !specialGlowPlane.GetComponent<Renderer>().enabled;
    }


    void FixedUpdate()
    {
        // switchToTwoLevels is true only while the loaded scene's build index is 5.
        if (Application.loadedLevel == 5)
        {
            switchToTwoLevels = true;
        }
        else
        {
            switchToTwoLevels = false;
        }

        // Control decides v on every physics step. This is how v comes back to runSpeed once
        // control returns.
        if (!playerControl)
        {
            // While control is off the player stands; v gets runSpeed back once control returns.
            v = 0; //stop / Reset Player's direction event.
            h = 0;
        }
        else
        {
            v = runSpeed;
        }

        // In traveling mode the player moves slowly down the centre lane with no jump or slide.
        // This overrides the control branch above.
        if (playerTraveling)
        {
            v = 2.5f;
            h = 0;
            currentLane = 0;
            jump = false;
            slide = false;
        }

        // The missile state cancels jump and slide in two-level mode. In single-level mode it
        // keeps the player at or above hoverLevel.
        if (playerState == "MissileCollection")
        {
            if (switchToTwoLevels)
            {
                jump = false;
                slide = false;
            }
            else if (!switchToTwoLevels)
            {
                if (transform.position.y < hoverLevel)
                {
                    transform.position = new Vector3(transform.position.x, hoverLevel, transform.position.z);
                }
            }
        }

        // The heading axis is scaled by v and the axis to the player's right by h. For example,
        // Forward with v 8 and h 2 gives (2, 0, 8), and Right gives (8, 0, -2).
        switch (currentPlayerDirection)
        {
            case "Forward":
                move = v * Vector3.forward + h * Vector3.right;
                break;

            case "Right":
                move = v * Vector3.right + h * Vector3.back;
                break;

            case "Left":
                move = v * Vector3.left + h * Vector3.forward;
                break;

            case "Back":
                move = v * Vector3.back + h * Vector3.left;
                break;

            default:
                move = Vector3.Lerp(move, v * Vector3.forward + h * Vector3.right, Time.deltaTime * turnSmooth);
                break;
        }

        // calculate move direction to pass to character
        if (lookInCameraDirection && cam != null)
        {
            // The look target is 100 units ahead, along the camera when one is set and looking in
            // camera direction is on, otherwise along the player's own forward.
            lookPos = transform.position + cam.forward * 100;
        }
        else
        {
            lookPos = transform.position + transform.forward * 100;
        }

        character.Move(move, crouch, slide, playerDead, jump, lookPos);

        // jump is cleared right after Move, so one key press or swipe gives exactly one Move call
        // with jump set.
        jump = false;

        if (flyPlayer)
        {

            // Flying forces the missile state and the centre lane, and pins the height at
            // hoverLevel.
            playerState = "MissileCollection";
            currentLane = 0;

            thisTransform.position = new Vector3(thisTransform.position.x, hoverLevel, thisTransform.position.z);

            //once over the lower than the high floor, flip direction
            if (lowLevelDistance != 1000 && hiLevelDistance != 0 &&
                (lowLevelDistance < hiLevelDistance - distanceVariance) &&
                (distanceToGround <= hiLevelDistance - distanceVariance))
            {

                flyPlayer = false;
                Debug.Log("lowLevelDistance: " + lowLevelDistance + "  hiLevelDistance: " + hiLevelDistance);
                playerState = "Normal";
            }

            RaycastHit hit;
            // The ray points straight down with no length limit. Each hit widens the low/high
            // records, which only InitializeScene resets.
            if (Physics.Raycast(transform.position, -Vector3.up, out hit))
            {
                distanceToGround = hit.distance;
                Debug.Log("distanceToGround: " + distanceToGround);

                if (distanceToGround > hiLevelDistance) { hiLevelDistance = distanceToGround; }
                if (distanceToGround < lowLevelDistance) { lowLevelDistance = distanceToGround; }
                Debug.Log("lowLevelDistance: " + lowLevelDistance + "  hiLevelDistance: " + hiLevelDistance);



            }
        }
    }

    void detectedKey()
    {
        // Lane changes move one step toward a valid lane only: from the centre out, or from the
        // opposite outer lane back to the centre. Pressing left while in the left lane does
        // nothing. The lanes always hold exactly 0 or ±shiftAmount, so the exact comparisons hold.
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            if (currentLane == 0)
            {
                h = -2;
                currentLane = -shiftAmount;
            }
            else if (currentLane == shiftAmount)
            {
                h = -2;
                currentLane = 0;
            }
        }

        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            if (currentLane == 0)
            {
                h = 2;
                currentLane = shiftAmount;
            }
            else if (currentLane == -shiftAmount)
            {
                h = 2;
                currentLane = 0;
            }
        }
        else if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            // The jump request is consumed by the next FixedUpdate.
            h = 0;
            jump = true;
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            // A slide is accepted only when the character reports being on the ground.
            if (character.OnGround())
            {
                h = 0;
                slide = true;
            }
        }
    }


    /// <summary>
    /// Called by the swipe recognizer's event. It follows the same lane, jump and slide rules as
    /// detectedKey, and one swipe carries one direction.
    /// </summary>
    void detectedSwipe(TKSwipeDirection direction)
    {

        if (direction == TKSwipeDirection.Left)
        {
            if (currentLane == 0)
            {
                h = -2;
                currentLane = -shiftAmount;
            }
            else if (currentLane == shiftAmount)
            {
                h = -2;
                currentLane = 0;
            }
        }
        if (direction == TKSwipeDirection.Right)
        {
            if (currentLane == 0)
            {
                h = 2;
                currentLane = shiftAmount;
            }
            else if (currentLane == -shiftAmount)
            {
                h = 2;
                currentLane = 0;
            }
        }
        if (direction == TKSwipeDirection.Up)
        {
            h = 0;
            jump = true;
        }
        if (direction == TKSwipeDirection.Down)
        {
            if (character.OnGround())
            {
                h = 0;
                slide = true;
            }
        }
    }
    //===========
    //====SET PLAYER STATE IS HERE======
    //===========

    public void PlayerStateUpdate(string powerUpType)
    {
        // powerUpType is the tag of the collected object. A tag that matches no case sets
        // playerState to Normal.
        switch (powerUpType)
        {
            case "ShieldCollection":
                // The stored duration is read here, with the current powerupDuration as the
                // fallback.
                powerupDuration = PreviewLabs.PlayerPrefs.GetFloat("ShieldDuration", powerupDuration);
                RecoverDamage(10);
                playerState = powerUpType; //"ShieldCollection"

                // PowerUpEffect branches on playerState, so the state must be set before the
                // coroutine starts.
                StartCoroutine(PowerUpEffect());

                break;

            case "MagnetCollection":
                PreviewLabs.PlayerPrefs.SetLong(HashIDs.TotalCollectedMagnets, PreviewLabs.PlayerPrefs.GetLong(HashIDs.TotalCollectedMagnets, 0) + 1);
                powerupDuration = PreviewLabs.PlayerPrefs.GetFloat("MagnetDuration", powerupDuration);
                playerState = powerUpType;
                StartCoroutine(PowerUpEffect());
                break;

            case "HeartCollection":
                // Heals 100 divided by the stored value. With the default of 2, that is 50.
                RecoverDamage(100 / PreviewLabs.PlayerPrefs.GetFloat("HealthDuration", 2f));
                break;

            case "SlowMoCollection":
                // Slow-mo returns the time scale to 1, except during the missile state, whose
                // coroutine owns the time scale.
                if (playerState != "MissileCollection")
                {
                    Time.timeScale = 1f;
                }
                break;

            case "SpaceCraftCollection":
                playerState = powerUpType;
                // The spacecraft stage waits 20 seconds of scaled time in PowerUpEffect.
                spaceCraftLevelTimer = 20; //reset it for all collections
                StartCoroutine(PowerUpEffect());
                break;

            case "MissileCollection":
                powerupDuration = PreviewLabs.PlayerPrefs.GetFloat("InvincibleDuration", powerupDuration);
                playerState = powerUpType;

                StartCoroutine(PowerUpEffect());


                break;

            case "SkyBridgeCollection":
                //level jump before second part of the game
                Time.timeScale = 1;
                // The current build index is saved before leaving. LoadingScreen.levelIndex tells
                // the Loading scene which level to go to next.
                PreviewLabs.PlayerPrefs.SetInt(HashIDs.LevelBeforeSkyBridge, Application.loadedLevel);
                LoadingScreen.levelIndex = 4;
                Application.LoadLevel("Loading");
                break;

            default:
                playerState = "Normal";
                break;
        }
    }

    //=========

    IEnumerator PowerUpEffect()
    {
        // The state is checked in sequence. A finished shield or magnet branch sets Normal, so no
        // later branch also runs in the same call.
        if (playerState == "ShieldCollection")
        {
            timeleft = 1f; //start 
            specialGlowPlane.gameObject.SetActive(true);
            specialGlowPlane.GetComponent<Renderer>().material = shieldCollectionMaterial;
            specialGlowPlane.GetComponent<Renderer>().enabled = true;
            shieldDisplay.transform.parent.gameObject.SetActive(true);
            shieldDisplay.gameObject.SetActive(true);

            // Real time is used so the effect lasts the same whatever the time scale.
            float start = Time.realtimeSinceStartup;
            float currentRealTime = Time.realtimeSinceStartup;
            bool pausedWhileInTimer = false;

            while (currentRealTime < (start + powerupDuration))
            {
                if (InGameMenu.Instance.gamePaused == false)
                {
                    if (pausedWhileInTimer == true)
                    {
                        pausedWhileInTimer = false;
                        // While paused, currentRealTime stays frozen. On resume, start moves
                        // forward by the paused span. Example: start 100, duration 10, paused at
                        // 104 and resumed at 110 gives start 106 and an end at 116.
                        start = start + (Time.realtimeSinceStartup - currentRealTime);
                    }

                    currentRealTime = Time.realtimeSinceStartup;
                }

                // this allows us to prevent yield return until time elapsed
                else if (InGameMenu.Instance.gamePaused == true)
                {
                    pausedWhileInTimer = true;
                }
                yield return null;
            }

            // The shield ends by making the collider solid again and hiding its glow and display.
            capsuleCollider.isTrigger = false;
            specialGlowPlane.gameObject.SetActive(false);
            shieldDisplay.transform.parent.gameObject.SetActive(false);
            shieldDisplay.gameObject.SetActive(false);
            playerState = "Normal";
        }

        if (playerState == "MagnetCollection")
        {
            timeleft = 1f; //start 
            // The magnet collider is active only for the effect's duration.
            magnetCollider.gameObject.SetActive(true);
            specialGlowPlane.gameObject.SetActive(true);
            specialGlowPlane.GetComponent<Renderer>().material = magnetCollectionMaterial;
            specialGlowPlane.GetComponent<Renderer>().enabled = true;
            magnetDisplay.transform.parent.gameObject.SetActive(true);
            magnetDisplay.gameObject.SetActive(true);

            float start = Time.realtimeSinceStartup;
            float currentRealTime = Time.realtimeSinceStartup;
            bool pausedWhileInTimer = false;

            while (currentRealTime < (start + powerupDuration))
            {
                if (InGameMenu.Instance.gamePaused == false)
                {
                    if (pausedWhileInTimer == true)
                    {
                        pausedWhileInTimer = false;
                        start = start + (Time.realtimeSinceStartup - currentRealTime);
                    }

                    currentRealTime = Time.realtimeSinceStartup;
                }

                // this allows us to prevent yield return until time elapsed
                else if (InGameMenu.Instance.gamePaused == true)
                {
                    pausedWhileInTimer = true;
                }
                yield return null;
            }

            magnetCollider.gameObject.SetActive(false);
            specialGlowPlane.gameObject.SetActive(false);
            magnetDisplay.transform.parent.gameObject.SetActive(false);
            magnetDisplay.gameObject.SetActive(false);
            playerState = "Normal";
        }

        if (playerState == "SpaceCraftCollection")
        {
            timeleft = 1f;
            starTrooperLevel.SetActive(true);
            // Freezing sets v to 0 and disables the collider. With control off as well,
            // FixedUpdate keeps v at 0 and Update holds the height at 2.
            FreezMainGame(true);
            currentCamera.gameObject.SetActive(false);
            currentCamera = StarTrooperCamera;
            currentCamera.gameObject.SetActive(true);
            playerControl = false;

            // This wait is in scaled time, unlike the real-time loops of the other branches.
            yield return new WaitForSeconds(spaceCraftLevelTimer);

            // v is restored before control returns. FreezMainGame then re-enables the collider and
            // gravity, and the main camera comes back.
            v = runSpeed;
            playerControl = true;
            starTrooperLevel.SetActive(false);
            FreezMainGame(false);
            currentCamera.gameObject.SetActive(false);
            currentCamera = mainCamera;
            currentCamera.gameObject.SetActive(true);
            StartCoroutine(PowerUpDelayEffect());

        }

        if (playerState == "MissileCollection")
        {

            magnetCollider.gameObject.SetActive(true);
            // Head bob stays off until LandSafely turns it back on.
            gameObject.GetComponent<ThirdPersonHeadBob>().enabled = false; //cut head bob help prevent glitch

            timeleft = 1f; //start              
            missileCollection.SetActive(true);
            // The time scale is saved before it is tripled and restored when the effect ends.
            timeScaleBeforeMissile = Time.timeScale;
            Time.timeScale = 3f;
            characterModel.SetActive(false);

            InvincibleDisplay.transform.parent.gameObject.SetActive(true);
            InvincibleDisplay.transform.gameObject.SetActive(true);

            float start = Time.realtimeSinceStartup;
            float currentRealTime = Time.realtimeSinceStartup;
            bool pausedWhileInTimer = false;

            while (currentRealTime < (start + powerupDuration))
            {
                // Shows the remaining fraction: 4 seconds into a 10-second effect gives 0.6.
                InvincibleDisplay.fillAmount = 1f - (((currentRealTime - start) / powerupDuration));

                if (InGameMenu.Instance.gamePaused == true)
                {
                    pausedWhileInTimer = true;
                }
                else if (InGameMenu.Instance.gamePaused == false)
                {
                    if (pausedWhileInTimer == true)
                    {
                        pausedWhileInTimer = false;
                        start = start + (Time.realtimeSinceStartup - currentRealTime);
                    }
                    currentRealTime = Time.realtimeSinceStartup;
                }
                yield return null;
            }

            magnetCollider.gameObject.SetActive(false);
            InvincibleDisplay.transform.gameObject.SetActive(false);
            InvincibleDisplay.transform.parent.gameObject.SetActive(false);
            Time.timeScale = timeScaleBeforeMissile;
            missileCollection.SetActive(false);
            characterModel.SetActive(true);
            playerControl = true;
            capsuleCollider.isTrigger = false;
            // The missile phase is followed by PowerUpDelayEffectMissile, which briefly sets the
            // missile state again.
            playerState = "Normal"; //begins close to x=0, z = 10
            StartCoroutine(PowerUpDelayEffectMissile());

        }
    }

    IEnumerator PowerUpDelayEffect()
    {
        StopCoroutine(PowerUpEffect());  //stop getting current info
        // Starting at 0.3 puts the glow straight into the blinking range checked by Update.
        timeleft = .3f; //so you get a flash of light instead of a long fadeout from 1
        specialGlowPlane.gameObject.SetActive(true);
        specialGlowPlane.GetComponent<Renderer>().material = shieldCollectionMaterial;
        shieldDisplay.transform.parent.gameObject.SetActive(true);
        // This 3-second grace period uses scaled time.
        yield return new WaitForSeconds(3f);
        capsuleCollider.isTrigger = false;
        specialGlowPlane.gameObject.SetActive(false);
        shieldDisplay.transform.parent.gameObject.SetActive(false);
        playerState = "Normal"; //begins close to x=0, z = 10
    }

    IEnumerator PowerUpDelayEffectMissile()
    {
        StopCoroutine(PowerUpEffect());  //stop getting current info
        playerState = "MissileCollection";  //Needed for levelGround to pay attention
        specialGlowPlane.gameObject.SetActive(true);
        specialGlowPlane.GetComponent<Renderer>().material = shieldCollectionMaterial;
        gameObject.GetComponent<ThirdPersonHeadBob>().enabled = false; //prevents wiggles at the start

        // In single-level mode, FlyPlayerGround is shown so the player has a floor under it.
        if (!switchToTwoLevels)
        {
            Debug.Log("not safe");
            if (FlyPlayerGround != null)
            {
                FlyPlayerGround.SetActive(true);
            }
        }

        float start = Time.realtimeSinceStartup;
        float currentRealTime = Time.realtimeSinceStartup;
        bool pausedWhileInTimer = false;

        // A 3-second real-time window, using the same pause compensation as PowerUpEffect.
        while (currentRealTime < (start + 3f))
        {
            if (InGameMenu.Instance.gamePaused == true)
            {
                pausedWhileInTimer = true;
            }
            else if (InGameMenu.Instance.gamePaused == false)
            {
                if (pausedWhileInTimer == true)
                {
                    pausedWhileInTimer = false;
                    start = start + (Time.realtimeSinceStartup - currentRealTime);
                }

                currentRealTime = Time.realtimeSinceStartup;
            }
            yield return null;
        }

        capsuleCollider.isTrigger = false;
        specialGlowPlane.gameObject.SetActive(false);
        playerState = "Normal"; //begins close to x=0, z = 10
        Debug.Log("playerState: " + playerState);
        StartCoroutine(LandSafely());
    }

    public void CallPowerUpDelayEffectMissile()
    {
        // This restarts by name. StopCoroutine with a string matches coroutines started with the
        // same string form.
        StopCoroutine("PowerUpDelayEffectMissile");

        StartCoroutine("PowerUpDelayEffectMissile");
    }

    IEnumerator LandSafely()
    {
        StopCoroutine(PowerUpDelayEffectMissile());
        float groundRemoveCounter = Time.realtimeSinceStartup;
        float currentRealTime = Time.realtimeSinceStartup;
        bool pausedWhileInTimer = false;

        // For 5 seconds of real time, excluding pauses, FlyPlayerGround is reactivated on every
        // frame in single-level mode. After that it is removed and head bob and the Normal state
        // return.
        while (currentRealTime < (groundRemoveCounter + 5f))
        {
            if (FlyPlayerGround != null && !switchToTwoLevels)
            {
                FlyPlayerGround.SetActive(true);
            }
            if (InGameMenu.Instance.gamePaused == true)
            {
                pausedWhileInTimer = true;
            }
            else if (InGameMenu.Instance.gamePaused == false)
            {
                if (pausedWhileInTimer == true)
                {
                    pausedWhileInTimer = false;
                    groundRemoveCounter = groundRemoveCounter + (Time.realtimeSinceStartup - currentRealTime);
                }
                currentRealTime = Time.realtimeSinceStartup;
            }
            yield return null;
        }

        if (FlyPlayerGround != null && FlyPlayerGround.activeSelf)
        {
            FlyPlayerGround.SetActive(false);
        }
        gameObject.GetComponent<ThirdPersonHeadBob>().enabled = true;
        playerState = "Normal";
    }

    void FreezMainGame(bool freeze)
    {
        if (freeze == true)
        {
            // Gravity is switched off separately, by Update during the spacecraft stay, and
            // switched back on in the unfreeze branch.
            v = 0;
            capsuleCollider.enabled = false;
        }
        else
        {
            v = runSpeed;
            capsuleCollider.enabled = true;
            GetComponent<Rigidbody>().useGravity = true;
        }
    }

    public void PlayerDying()
    {
        // Update calls this only when playerDead is false, and this line sets it, so the call
        // happens once per death.
        playerDead = true;
        InGameMenu.Instance.Revive();

        // The death sound plays only when the stored audio setting is on, which defaults to on.
        if (PreviewLabs.PlayerPrefs.GetBool(HashIDs.AudioON, true))
        {
            AudioSource.PlayClipAtPoint(deathClip, thisTransform.position);
        }
    }

    void LevelReset()
    {
        // Accumulates deltaTime on each call. Once the total reaches resetAfterDeathTime (5 s), it
        // saves the level index, flushes preferences and ends the scene.
        timer += Time.deltaTime;

        if (timer >= resetAfterDeathTime)
        {
            PreviewLabs.PlayerPrefs.SetInt(HashIDs.PreviousLevelName, Application.loadedLevel);
            PreviewLabs.PlayerPrefs.Flush();
            SceneFadeInOut.Instance.EndScene();
        }
    }

    public void TakeDamage(float amount)
    {
        // An amount of exactly 100 zeroes health. Any other amount is subtracted, for example 30
        // from 100 leaves 70 and a bar value of 0.7. Update then treats health at or below 0.1 as
        // death.
        if (amount == 100)
        {
            health = 0;
            InGameMenu.Instance.healthBar.value = 0f;
        }
        else
        {
            health = health - amount;
            InGameMenu.Instance.healthBar.value = health / 100f;
        }
    }

    public void RecoverDamage(float amount)
    {
        // Healing applies only below 100 and the sum is not capped, so 95 plus 10 gives 105.
        if (health >= 100)
        {
            return;
        }

        health = health + amount;
        InGameMenu.Instance.healthBar.value = health / 100f;
    }

    void OnTriggerExit(Collider other)
    {

        // Leaving a TravelArea turns on traveling mode, which FixedUpdate enforces. Only
        // InitializeScene turns it off.
        if (other.gameObject.tag == "TravelArea")
        {
            playerTraveling = true;
            currentLane = 0;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag.Contains("Start") || other.gameObject.tag.Contains("TravelArea"))
        {
            // The player is parented to the trigger's parent, so it moves with that track piece.
            thisTransform.parent = other.gameObject.transform.parent.transform;
        }

        // A power-up is tagged with its PlayerStateUpdate type: it takes effect, goes back to its
        // pool and counts toward the two-power-ups-in-one-run achievement.
        if (other.gameObject.tag.Contains("Collection"))
        {
            PlayerStateUpdate(other.gameObject.tag);
            GameObject.FindWithTag("ObjectGenerator").GetComponent<ObjectGenerator>().RemovePowerUp(other.gameObject);
            PreviewLabs.PlayerPrefs.SetLong(HashIDs.Pickup2PowerupsInOneRun, PreviewLabs.PlayerPrefs.GetLong(HashIDs.Pickup2PowerupsInOneRun, 0) + 1);
        }

        // Turn triggers are matched by name. Right and Left headings run along x, so the trigger's
        // z becomes the lane centre. Forward and Back run along z, so its x is used.
        if (other.gameObject.name.Contains("Turn_Right_Trigger"))
        {
            currentPlayerDirection = "Right";
            currentPlayerOffset = other.gameObject.transform.position.z;
        }
        if (other.gameObject.name.Contains("Turn_Left_Trigger"))
        {
            currentPlayerDirection = "Left";
            currentPlayerOffset = other.gameObject.transform.position.z;
        }
        if (other.gameObject.name.Contains("Turn_Forward_Trigger"))
        {
            currentPlayerDirection = "Forward";
            currentPlayerOffset = other.gameObject.transform.position.x;
        }
        if (other.gameObject.name.Contains("Turn_Back_Trigger"))
        {
            currentPlayerDirection = "Back";
            currentPlayerOffset = other.gameObject.transform.position.x;
        }
    }
}
