/*
 * Moves and fires the player ship from touch input. PanControl registers a TouchKit pan
 * recognizer, whose per-frame delta sets moveHorizontal and moveVertical, and a full-screen
 * any-touch recognizer that keeps fire true while a touch is on screen. Update fires through the
 * game controller at most once per fireRate, and removes or rebuilds the recognizers as the
 * in-game menu pauses and resumes. FixedUpdate turns the stored movement into Rigidbody velocity,
 * clamps position to the boundary and banks by sideways speed.
 */
using UnityEngine;

public class Done_PlayerController : MonoBehaviour
{
	public float speed;
	public float tilt;
	public Done_Boundary boundary;
	
	public GameObject shot;
	public Transform shotSpawn;
	public float fireRate;
	
	private float nextFire;

    private Done_GameController gameController;

    private float moveHorizontal;
    private float moveVertical;

    private TKPanRecognizer recognizer;
    private TKAnyTouchRecognizer anyTouchRecognizer;
    private bool fire;
    private bool TouchKitDisabled;

    void Awake()
    {
    }
	
	void Start ()
	{
		GameObject gameControllerObject = GameObject.FindGameObjectWithTag ("GameController");
		if (gameControllerObject != null)
		{
			gameController = gameControllerObject.GetComponent <Done_GameController>();
		}
		if (gameController == null)
		{
			Debug.Log ("Cannot find 'GameController' script");
		}
        PanControl();
    }

    void PanControl()
    {
        // Clearing every recognizer first stops repeated calls after a pause from stacking
        // duplicate handlers.
        TouchKit.removeAllGestureRecognizers();

        recognizer = new TKPanRecognizer();
        recognizer.gestureRecognizedEvent += ( r ) =>
        {
            // Since the camera has been moved, we need to play around with the x and z values
            moveHorizontal = recognizer.deltaTranslation.x / 20;
            // Pan deltas are scaled by 1/20; e.g. a 40-pixel horizontal drag in one frame gives
            // moveHorizontal 2, which FixedUpdate multiplies by speed.
            moveVertical = recognizer.deltaTranslation.y / 20;
        };
        recognizer.gestureCompleteEvent += ( r ) =>
        {
        };
        TouchKit.addGestureRecognizer( recognizer );

        anyTouchRecognizer = new TKAnyTouchRecognizer(new TKRect(0, 0, Screen.width, Screen.height));

        anyTouchRecognizer.onEnteredEvent += (r) =>
        {
            fire = true;
        };
        anyTouchRecognizer.onExitedEvent += (r) =>
        {
            fire = false;
        };
        TouchKit.addGestureRecognizer(anyTouchRecognizer);
    }
	
	void Update ()
	{
        ReusedObjectsController.Instance.disableAllInstances = true;

        if(fire)
        {
            if (Time.time > nextFire)
            {
                // E.g. with fireRate 0.25 and a shot at time 10, the next shot waits until
                // Time.time passes 10.25.
                nextFire = Time.time + fireRate;
                gameController.SpawnShots(shot, shotSpawn.position, shotSpawn.rotation, gameObject);
                GetComponent<AudioSource>().Play();
            }
        }

        if (InGameMenu.Instance.gamePaused)
        {
            TouchKit.removeAllGestureRecognizers();
            TouchKitDisabled = true;
        }
        else if (TouchKitDisabled && !InGameMenu.Instance.gamePaused)
        {
            PanControl();
            TouchKitDisabled = false;
        }
    }

	void FixedUpdate ()
    {
        Vector3 movement = new Vector3 (moveHorizontal, 0.0f, moveVertical);

        GetComponent<Rigidbody>().velocity = movement * speed;
		
		// Clamping runs after velocity is set and pins y to 0, so the ship stays inside the
		// boundary's x and z limits.
		GetComponent<Rigidbody>().position = new Vector3
        (
            Mathf.Clamp (GetComponent<Rigidbody>().position.x, boundary.xMin, boundary.xMax), 
            0.0f, 
            Mathf.Clamp (GetComponent<Rigidbody>().position.z, boundary.zMin, boundary.zMax)
        );
		
		GetComponent<Rigidbody>().rotation = Quaternion.Euler (0.0f, 0.0f, GetComponent<Rigidbody>().velocity.x * -tilt);

	}

    void OnDisable()
    {
        if (recognizer != null)
        {
            TouchKit.removeGestureRecognizer(recognizer);
        }
        if (anyTouchRecognizer != null)
        {
            TouchKit.removeGestureRecognizer(anyTouchRecognizer);
        }
    }

}
