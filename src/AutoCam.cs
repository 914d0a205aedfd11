using UnityEngine;

/// <summary>
/// Persistent camera rig with the main camera as its child. Each LateUpdate it takes the player's
/// position and heading, after the player has moved in that frame.
/// </summary>
public class AutoCam : MonoBehaviour
{
    static AutoCam instance;

    private Transform target;   // The player's transform, found once it exists.

    public static AutoCam Instance
    {
        get
        {
            if (instance == null)
            {
                Debug.LogWarning("No singleton exists! Creating new one.");
                var go = new GameObject("AutoCam");
                instance = go.AddComponent<AutoCam>();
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

    void LateUpdate()
    {
        // The player is looked up without ThirdPersonUserControl.Instance, which would make a
        // bare one when none is active.
        if (target == null)
        {
            ThirdPersonUserControl player = FindObjectOfType<ThirdPersonUserControl>();
            if (player == null)
            {
                return;
            }
            target = player.transform;
        }

        transform.position = target.position;
        transform.rotation = target.rotation;
    }
}
