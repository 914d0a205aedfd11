/*
 * Fires an enemy weapon. Start finds the game controller and schedules Fire every fireRate seconds
 * after delay. Each call, while the object is active, spawns one shot at shotSpawn, adds a second
 * at shotSpawn2 when it is assigned, then plays the firing sound.
 */
using UnityEngine;

public class Done_WeaponController : MonoBehaviour
{
	public GameObject shot;
	public Transform shotSpawn;
    public Transform shotSpawn2;
	public float fireRate;	
	public float delay;
	
	private Done_GameController gameController;
	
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
		InvokeRepeating ("Fire", delay, fireRate);
	}

	void Fire ()
	{
        if (gameObject.activeSelf)
        {
            gameController.SpawnShots(shot, shotSpawn.position, shotSpawn.rotation, gameObject);
            if (shotSpawn2)
            {
                gameController.SpawnShots(shot, shotSpawn2.position, shotSpawn2.rotation, gameObject);
            }
            GetComponent<AudioSource>().Play();
        }
    }
}
