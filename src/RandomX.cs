/*
 * On each enable, moves local X to a random fenceLevel entry while Y and Z stay.
 */
using UnityEngine;

public class RandomX : MonoBehaviour {

	public float[] fenceLevel = new float[] {0,2,-2};

	void OnEnable () 
	{
		int randomValue = Random.Range (0, fenceLevel.Length);
		transform.localPosition = new Vector3 (fenceLevel [randomValue], transform.localPosition.y, transform.localPosition.z);
	}
}
