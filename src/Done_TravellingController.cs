/*
 * Launch sequence for when the Player reaches this ship. Contact sets disableCharacter, resets
 * timeScale, plays the fly clip if audio is on and gives the Rigidbody a forward and slightly
 * upward velocity. It also hides the player, turns on both engines and the camera's AudioListener,
 * then starts CallLevel. From then on Update eases speed toward maxSpeed, pitches the ship toward
 * -45 degrees and keeps the camera aimed at it. After two seconds CallLevel records the current
 * scene, increments the ReachSpaceFighter counter and loads scene 3.
 */
using UnityEngine;
using System.Collections;

public class Done_TravellingController : MonoBehaviour
{
    /// <summary>
    /// Static, so its value is kept across scene loads; Start sets it back to false.
    /// </summary>
    public static bool disableCharacter = false;

	public float speed;
    public float maxSpeed;
	public float tilt;
	
	public GameObject shot;
	public float fireRate;
    
    private ThirdPersonUserControl thirdPersonUserControl;
    public AudioClip spaceshipFly;

    private bool increaseSpeed;

    public GameObject engine1;
    public GameObject engine2;

    void Start()
    {
        disableCharacter = false;
        thirdPersonUserControl = ThirdPersonUserControl.Instance;
        if (thirdPersonUserControl == null)
        {
            Debug.Log("Cannot find 'ThirdPersonUserControl' script");
        }

        increaseSpeed = false;

        GetComponent<Rigidbody>().velocity = Vector3.zero;
    }

    void Update()
    {
        if (increaseSpeed)
        {
            // Lerp by Time.deltaTime closes that fraction of the gap each frame; e.g. speed 10,
            // maxSpeed 50 and deltaTime 0.02 give 10.8.
            speed = Mathf.Lerp(speed, maxSpeed, Time.deltaTime);
            GetComponent<Rigidbody>().rotation = Quaternion.Lerp(GetComponent<Rigidbody>().rotation, Quaternion.Euler(-45, 0.0f, 0.0f), Time.deltaTime);
            Camera.main.transform.LookAt(transform.position);
        }
    }
	
	void FixedUpdate ()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            disableCharacter = true;
            Time.timeScale = 1;
            if (PreviewLabs.PlayerPrefs.GetBool(HashIDs.AudioON, true))
            {
                AudioSource.PlayClipAtPoint(spaceshipFly, transform.position);
            }

            GetComponent<Rigidbody>().velocity = (transform.forward) * speed + (transform.up) * speed*0.1f;
            increaseSpeed = true;

            other.gameObject.SetActive(false);

            engine1.SetActive(true);
            engine2.SetActive(true);

            if (Camera.main.GetComponent<AudioListener>() && PreviewLabs.PlayerPrefs.GetBool(HashIDs.AudioON, true))
            {
                Camera.main.GetComponent<AudioListener>().enabled = true;
            }

            StartCoroutine(CallLevel());
        }
    }

    IEnumerator CallLevel()
    {
        yield return new WaitForSeconds(2);
        SetPreviousLevelName();
        PreviewLabs.PlayerPrefs.SetLong(HashIDs.ReachSpaceFighter, PreviewLabs.PlayerPrefs.GetLong(HashIDs.ReachSpaceFighter, 0) + 1);
        Application.LoadLevel(3);
    }

    void SetPreviousLevelName()
    {
        // Only scene indices strictly between sceneMin and sceneMax are saved as
        // PreviousLevelName.
        if (Application.loadedLevel > SceneFadeInOut.sceneMin && Application.loadedLevel < SceneFadeInOut.sceneMax)
        {
            PreviewLabs.PlayerPrefs.SetInt(HashIDs.PreviousLevelName, Application.loadedLevel);
        }
    }

    void OnDestroy()
    {
        if (Camera.main != null)
        {
            Camera.main.GetComponent<AudioListener>().enabled = false;
            Camera.main.transform.localRotation = Quaternion.identity;
        }
    }
}
