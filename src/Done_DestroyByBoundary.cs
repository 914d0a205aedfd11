/*
 * Hands anything that leaves this object's trigger volume to the game controller's Destroy, which
 * passes it to TrashMan.despawn.
 */
using UnityEngine;

public class Done_DestroyByBoundary : MonoBehaviour
{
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
	}

	void OnTriggerExit (Collider other) 
	{
		gameController.Destroy(other.gameObject);
	}
}
