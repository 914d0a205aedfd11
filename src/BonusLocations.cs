using UnityEngine;

/// <summary>
/// Marks where a track piece joins its neighbours; the generator aligns a new piece's
/// StartTransform to the previous piece's EndTransform.
/// </summary>
public class BonusLocations : MonoBehaviour {

	public Transform StartTransform;
	public Transform EndTransform;
	public Transform SpawnPoint;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
