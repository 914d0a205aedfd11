using UnityEngine;

/// <summary>
/// Persistent singleton of the levels. ReusedObjectsController hides it on the menu side and shows
/// it in the levels.
/// </summary>
public class Game_Controller : MonoBehaviour
{
    static Game_Controller instance;

    public static Game_Controller Instance
    {
        get
        {
            if (instance == null)
            {
                Debug.LogWarning("No singleton exists! Creating new one.");
                var go = new GameObject("Game_Controller");
                instance = go.AddComponent<Game_Controller>();
            }

            return instance;
        }
    }

    void Awake()
    {
        // The first instance survives scene loads; a later copy is removed with its GameObject.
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
    }
}
