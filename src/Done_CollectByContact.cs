/*
 * Trigger handler for a pickup. When it touches the Player it plays the pickup clip if audio is
 * on. It adds scoreValue, doubled when the double_your_cells pref is set, to the in-game cells
 * count and despawns itself through the game controller found in Start. Boundary and Enemy
 * contacts are ignored.
 */
using UnityEngine;

public class Done_CollectByContact : MonoBehaviour
{
	public GameObject explosion;
	public GameObject playerExplosion;
	public int scoreValue;
	private Done_GameController gameController;
	public AudioClip powerUpCollected;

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
		}
		
		if (other.tag == "Player")
		{
			if (PreviewLabs.PlayerPrefs.GetBool(HashIDs.AudioON, true))
			{
				AudioSource.PlayClipAtPoint(powerUpCollected, transform.position);
			}

			// Doubled in a local, so a pooled copy that comes back is not doubled again.
			int cells = scoreValue;
			if (PreviewLabs.PlayerPrefs.GetBool("double_your_cells", false))
			{
				cells *= 2;
			}
		   	// The running total lives only in the UI text, which is parsed and rewritten; e.g.
		   	// text "12" plus 5 cells becomes "17".
		   	InGameMenu.Instance.inGameCellsText.text = string.Empty + (int.Parse(InGameMenu.Instance.inGameCellsText.text) + cells);
			gameController.Destroy(gameObject);
		}
	}
}
