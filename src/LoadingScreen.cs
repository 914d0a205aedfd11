/*
 * Serves as an intermediate scene. It resets time and the HUD, then after a two-second wait loads
 * the scene whose index callers put in the static levelIndex before loading this one.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using PreviewLabs;

public class LoadingScreen : MonoBehaviour
{
    public Text loadingAmount;

    public Image loadingDisplay;

    public static int levelIndex;

    public AsyncOperation async;

    /// <summary>
    /// Runs before Start, so the HUD panels are hidden and the player is reset before the next
    /// level starts loading.
    /// </summary>
    void Awake()
    {
        Time.timeScale = 1f;
        async = null;

        InGameMenu.Instance.DeactivateAllPanels();
        if(ThirdPersonUserControl.Instance != null)
            ThirdPersonUserControl.Instance.InitializeScene();
    }

    void Start()
    {
        // The target index is stored under PreviousLevelName before loading starts.
        PreviewLabs.PlayerPrefs.SetInt(HashIDs.PreviousLevelName, levelIndex);
        StartCoroutine(LoadLevel());
        if(AutoCam.Instance != null)
        {
            AutoCam.Instance.transform.position = new Vector3(0f, 0f, 12f);
            AutoCam.Instance.transform.rotation = Quaternion.identity;
            if (Camera.main)
            {
                Camera.main.transform.localRotation = Quaternion.identity;
            }
        }

    }

    IEnumerator LoadLevel()
    {
        // The wait counts scaled time, which Awake has set to 1.
        yield return new WaitForSeconds(2);

        if (async == null)
        {
            async = Application.LoadLevelAsync(levelIndex);
        }

        yield return async;
        Debug.Log("Loading complete");
    }

    void Update()
    {
        if (async != null)
        {

            if (async.isDone == false)
            {
            }
            else if (async.isDone == true)
            {
            }
        }
    }
}
