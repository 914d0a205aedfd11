using UnityEngine;
using PreviewLabs;
using System.Linq;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

[RequireComponent(typeof(GUITexture))]
public class SceneFadeInOut : MonoBehaviour
{

    /// <summary>
    /// Level indices stored in PlayerPrefs advance within sceneMin..sceneMax; at sceneMax they wrap
    /// back to sceneMin.
    /// </summary>
    public static int sceneMin = 5;
    public static int sceneMax = 8;

    static SceneFadeInOut instance;
    public float fadeSpeed = 1.5f;          // Speed that the screen fades to and from black.

    private bool sceneStarting = true;      // Whether or not the scene is still fading in.
    public static SceneFadeInOut Instance
    {
        get
        {
            if (instance == null)
            {
                Debug.LogWarning("No singleton exists! Creating new one.");
                var go = new GameObject("SceneFadeInOut");
                instance = go.AddComponent<SceneFadeInOut>();
            }

            return instance;
        }
    }

    void Awake()
    {
        //instance if it doesn't exist
        if (instance == null)
        {
            instance = this;
            // Persists across scene loads, so the fade object and its state carry into the next
            // level.
            DontDestroyOnLoad(gameObject);
        }
        // destroy other instances
        else if (instance != this)
        {
            Debug.LogWarning("A singleton already exists! Destroying new one.");
            // Removes the duplicate's GameObject too, so its texture does not stay over the screen.
            Destroy(gameObject);
        }

        // Set the texture so that it is the correct size.
        GetComponent<GUITexture>().pixelInset = new Rect(0f, 0f, Screen.width, Screen.height);
    }

    // The object is kept across loads, so each loaded scene fades in again.
    void OnLevelWasLoaded()
    {
        sceneStarting = true;
    }

    void Update()
    {
        // If the scene is starting...
        if (sceneStarting)
            // start
            StartScene();
    }

    /// <summary>
    /// Each frame closes fadeSpeed × deltaTime of the remaining gap: 1.5 at 60 fps is 2.5%, so
    /// alpha never reaches zero on its own and StartScene snaps it below 0.05.
    /// </summary>
    void FadeToClear()
    {
        // Lerp the colour of the texture between itself and transparent.
        GetComponent<GUITexture>().color = Color.Lerp(GetComponent<GUITexture>().color, Color.clear, fadeSpeed * Time.deltaTime);
    }

    void FadeToBlack()
    {
        // Lerp the colour of the texture between itself and black.
        GetComponent<GUITexture>().color = Color.Lerp(GetComponent<GUITexture>().color, Color.black, fadeSpeed * Time.deltaTime);
    }

    // Starts scene
    void StartScene()
    {
        // Fade the texture to clear.
        FadeToClear();

        // If the texture is almost clear...
        if (GetComponent<GUITexture>().color.a <= 0.05f)
        {
            // ... set the colour to clear and disable the GUITexture.

            GetComponent<GUITexture>().color = Color.clear;
            GetComponent<GUITexture>().enabled = false;

            // The scene is no longer starting.
            sceneStarting = false;
        }
    }

    // Ends the scene
    public void EndScene()
    {
        // Each call advances the fade by one step; the next level loads only on a call that finds
        // alpha at 0.95 or more.
        GetComponent<GUITexture>().enabled = true;

        // Start fading towards black.
        FadeToBlack();

        // If the screen is almost black
        if (GetComponent<GUITexture>().color.a >= 0.95f)
            LoadNextLevel();
    }

    /// <summary>
    /// With sceneMin 5: stored level 6 moves to 7 only if UnlockedWorlds (default 1) is at least 7
    /// − 5 = 2; otherwise level 6 loads again.
    /// </summary>
    public void LoadNextLevel()
    {
        print("PreviousLevelName " + PlayerPrefs.GetInt(HashIDs.PreviousLevelName));
        // Set a new previous level if complete
        if (PlayerPrefs.GetInt(HashIDs.PreviousLevelName) < sceneMax && PlayerPrefs.GetInt(HashIDs.PreviousLevelName) >= sceneMin)
        {

            // If the next scene must be unlocked
            if (PlayerPrefs.GetInt(HashIDs.UnlockedWorlds, 1) >= (PlayerPrefs.GetInt(HashIDs.PreviousLevelName) + 1) - sceneMin)
            {
                print("true");
                // Increment the last completed level
                PlayerPrefs.SetInt(HashIDs.PreviousLevelName, PlayerPrefs.GetInt(HashIDs.PreviousLevelName) + 1);
            }
            print("previousLevel after " + PlayerPrefs.GetInt("PreviousLevelName"));
            // Handed over in a static field, which keeps its value through the scene change.
            LoadingScreen.levelIndex = PlayerPrefs.GetInt(HashIDs.PreviousLevelName);
            Application.LoadLevel("Loading");
        }
        // Else reset to first level
        else if (PlayerPrefs.GetInt(HashIDs.PreviousLevelName) == sceneMax || PlayerPrefs.GetInt(HashIDs.PreviousLevelName) < sceneMin)
        {

            // Reset to first level
            PlayerPrefs.SetInt(HashIDs.PreviousLevelName, sceneMin);

            LoadingScreen.levelIndex = PlayerPrefs.GetInt(HashIDs.PreviousLevelName);
            Application.LoadLevel("Loading");
        }
    }

    public void DoWork()
    {
        Debug.Log("SceneFadeInOut is doing the dirty work.");
    }
}
