using UnityEngine;


[RequireComponent(typeof (Collider))]
public class Radar : MonoBehaviour
{
	// A more complicated radar would have a channel number or some kind or type of way
	// to identify different target owners, but this radar doesn't need to for this demo
    public GameObject target;

    /// <summary>
    /// Runs in the editor when the component is added, so the target is pre-filled.
    /// </summary>
    void Reset() 
    {
        Setup();
    }

    void Setup()
    {
        if (target == null && transform.parent != null) 
        {
            // Defaults to the hierarchy root, so a child trigger relays to the top-level object; a
            // top-level radar would relay to itself, so it gets no default.
            target = transform.root.gameObject;
        }
    }

    // Use this for initialization
    void Start () 
    {
        Setup();

        if (target == null) 
        {
            Debug.LogError("No target set, please correct and restart.",this);
            enabled = false;
            return;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // DontRequireReceiver skips targets without a matching handler instead of logging an
        // error.
        target.SendMessage("OnTriggerEnter",other,SendMessageOptions.DontRequireReceiver);
    }

    void OnTriggerExit(Collider other)
    {
        target.SendMessage("OnTriggerExit",other,SendMessageOptions.DontRequireReceiver);
    }
}
