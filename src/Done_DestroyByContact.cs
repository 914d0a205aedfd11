/*
 * Trigger handler for hazards. Any contact except Boundary or Enemy spawns the explosion if one is
 * set, and ends the game when the other object is the Player. It then adds scoreValue, doubled by
 * the double_your_cells pref, to the cells text and despawns both objects via the game controller
 * located in Start.
 */
using UnityEngine;

public class Done_DestroyByContact : MonoBehaviour
{
	public GameObject explosion;
	public GameObject playerExplosion;
	public int scoreValue;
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

	void OnTriggerEnter (Collider other) 
	{
		if (other.tag == "Boundary" || other.tag == "Enemy")
		{
			return;
		}
		
		if (explosion != null)
		{
			Instantiate(explosion, transform.position, transform.rotation);
		}
		
		// A Player hit does not return early, so it still reaches the score and despawn steps
		// below, which despawn the player's ship as well.
		if (other.tag == "Player")
		{
			Instantiate(playerExplosion, other.transform.position, other.transform.rotation);
			gameController.GameOver();
		}
		// Doubled in a local, so a pooled copy that comes back is not doubled again.
		int cells = scoreValue;
		if (PreviewLabs.PlayerPrefs.GetBool("double_your_cells", false))
		{
			cells *= 2;
		}
	   	InGameMenu.Instance.inGameCellsText.text = string.Empty + (int.Parse(InGameMenu.Instance.inGameCellsText.text) + cells);
		gameController.Destroy(other.gameObject);
		gameController.Destroy(gameObject);
    }
}
