using UnityEngine;

public class ReusedObjectsController : MonoBehaviour 
{
	
	//Reference to the last instantiated ReusedObjectsController instance.
	private static ReusedObjectsController instance;

	//Properties
	public static ReusedObjectsController Instance
	{
		// AddComponent runs Awake immediately. That registers the new instance, keeps it across
		// scenes and loads scene 1 from any other scene.
		get
		{
			//If instance is null...
			if(instance == null)
			{
				//Log a warning that an instance of this object was not found.
				Debug.LogWarning("No singleton exists! Creating new one.");
				//Create a new GameObject.
				//Name it.
				GameObject mObj = new GameObject("ReusedObjectsController");
				//Add the MonoBehaviour component to it.
				instance = mObj.AddComponent<ReusedObjectsController>();
			}
			
			//Return instance.
			return instance;
		}
	}

	public AudioListener menuAudioListner;
	public AudioListener gameAudioListner;

	public bool disableAllInstances = false;
	void Awake()
	{
		//If no other ReusedObjectsController has registered this object...
		if(instance == null)
		{
			//Register this as the current ReusedObjectsController instance.
			instance = this;
			//Don't destroy this GameObject between scene changes.
			DontDestroyOnLoad(this.gameObject);
		}
		//Otherwise, if the instance reference isn't this object...
		else if(instance != this)
		{
			//Log a warning that an instance of the object already exists.
			Debug.LogWarning("A singleton already exists! Destroying new one.");
			//Destroy this MonoBehaviour with its GameObject.
			Destroy(gameObject);
		}

		// This is set on every Awake, even on a duplicate that is being destroyed.
		disableAllInstances = true;

		// Scene index 1 acts as the entry point, and any other starting scene is redirected to it.
		if(Application.loadedLevel != 1)
		{
		Application.LoadLevel(1);

		}
	}

	/// <summary>
	/// Active states are applied again on every physics step, not only on scene load.
	/// </summary>
	void FixedUpdate()
	{
		// Indices below 4 are treated like the menu side of the listener switch below. Gameplay
		// singletons are hidden there and shown from index 4 up.
		if(Application.loadedLevel < 4)
		{
			AutoCam.Instance.gameObject.SetActive(false);
			InGameMenu.Instance.gameObject.SetActive(false);
			ThirdPersonUserControl.Instance.gameObject.SetActive(false);
			SceneFadeInOut.Instance.gameObject.SetActive(false);
			Game_Controller.Instance.gameObject.SetActive(false);
		}
		else
		{
			AutoCam.Instance.gameObject.SetActive(true);
			InGameMenu.Instance.gameObject.SetActive(true);
			// The character is shown again only while disableCharacter is false.
			if(!Done_TravellingController.disableCharacter)
			{
				ThirdPersonUserControl.Instance.gameObject.SetActive(true);
			}
			SceneFadeInOut.Instance.gameObject.SetActive(true);
			Game_Controller.Instance.gameObject.SetActive(true);
		}

		// This runs after the index check, so Space_Fighter always keeps the in-game menu visible.
		if(Application.loadedLevelName == "Space_Fighter")
		{
			InGameMenu.Instance.gameObject.SetActive(true);
		}
	}

    void OnLevelWasLoaded()
    {
         // Exactly one listener stays enabled, because Unity warns when a scene has more than one.
         if(Application.loadedLevel < 4)
		{

			menuAudioListner.enabled = true;
			gameAudioListner.enabled = false;

		}
		else if(Application.loadedLevel >= 4)
		{
			menuAudioListner.enabled = false;
			gameAudioListner.enabled = true;
			// Head bob follows the audio setting and is on when no value is saved.
			ThirdPersonUserControl.Instance.GetComponent<ThirdPersonHeadBob>().enabled = PreviewLabs.PlayerPrefs.GetBool(HashIDs.AudioON, true);
		}
    }

    void OnApplicationPause( bool pauseStatus ) 
    {
		// Only scenes 0 to 2 freeze time on pause. Resuming there restores normal speed.
		if(Application.loadedLevel < 4 && Application.loadedLevel != 3)
		{
			if( pauseStatus )
			{
			    Time.timeScale = 0;
            }
		    else
		    { 
			    Time.timeScale = 1;

			    if(FindObjectOfType<MenuManager>() != null)
			    {

			    }
			
		    }
		}

    }
}
