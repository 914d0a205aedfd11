using UnityEngine;
using PreviewLabs;

public class BonusRemoveByContact : MonoBehaviour {

	ThirdPersonUserControl thirdPersonUserControl; 

	public AudioClip powerUpCollected;
	public int scoreValue;

	// Use this for initialization
	void Start () {
		thirdPersonUserControl = ThirdPersonUserControl.Instance; //store a reference to the ThirdPersonUserControl.cs script
		if (thirdPersonUserControl == null){
			Debug.Log ("Cannot find 'ThirdPersonUserControl' script");
		}
	}

	void OnTriggerEnter(Collider other) {
		if (other.gameObject.tag == "Player") { //if the thing that collides with the collider has the tag 'Player'
			if ( PlayerPrefs.GetBool ( HashIDs.AudioON, true ) )
				AudioSource.PlayClipAtPoint(powerUpCollected, transform.position); //Play the power up collect sound oneto avoid destroying it with the gameobject

			// The score is kept only as the text; it must always hold a plain integer or int.Parse
			// throws.
			// The double_your_cells purchase counts each coin twice.
			int cells = PlayerPrefs.GetBool ( HashIDs.DoubleYourCells, false ) ? scoreValue * 2 : scoreValue;
			InGameMenu.Instance.inGameCellsText.text = "" + ( int.Parse ( InGameMenu.Instance.inGameCellsText.text ) + cells ) ;
			// Deactivated rather than destroyed so a pooled piece can reuse it; the sound plays at
			// a point so it outlives this object.
			gameObject.SetActive ( false ); //hide the model
		}
	}
}
