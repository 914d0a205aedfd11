/*
 * Keeps one EventSystemKeepAlive across scene loads. Awake claims the static slot for the first
 * instance and makes it persistent, while later copies destroy their own GameObject. When none is
 * registered, the Instance getter builds a GameObject holding the component.
 */
using UnityEngine;
 
public class EventSystemKeepAlive : MonoBehaviour {
 
    private static EventSystemKeepAlive instance;
 
    public static EventSystemKeepAlive Instance
    {
        get
        {
            // Unity's overloaded == also treats a destroyed object as null, so a fresh one is
            // created then.
            if (instance == null)
            {
                Debug.LogWarning("No singleton exists! Creating new one.");
 
                GameObject go = new GameObject("EventSystemKeepAlive");
                instance = go.AddComponent<EventSystemKeepAlive>();
            }
 
            return instance;
        }
    }
 
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            // AddComponent in the getter runs Awake before instance is assigned, so the object
            // created there also reaches this branch and persists.
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Debug.LogWarning("A singleton already exists! Destroying new one.");
            // Destroys the duplicate's GameObject too, so a later scene keeps one event system.
            Destroy(gameObject);
        }
    }
}
