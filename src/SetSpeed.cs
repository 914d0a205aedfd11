/*
 * Copies a child MechMove's walkingSpeed into the static enemySpeed at start; with several
 * instances, the last one to start sets it. The trigger and physics handlers have empty bodies.
 */
using UnityEngine;

public class SetSpeed : MonoBehaviour {
    public static float enemySpeed;
    public float distanceToGroud;
    public float distanceToPlayer;
    Transform destryerPlane;
	// Use this for initialization
	void Start () {
        enemySpeed= GetComponentInChildren<MechMove>().walkingSpeed;
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
        }
    }

     void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
        }
    }

     void FixedUpdate()
     {
     }
}
