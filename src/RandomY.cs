/*
 * On each enable, moves local Y to a random fenceLevel entry while X and Z stay.
 */
using UnityEngine;

public class RandomY : MonoBehaviour 
{

	public float[] fenceLevel = new float[] {0,2};
	

	void OnEnable () 
	{
		int randomValue = Random.Range (0, fenceLevel.Length);
		transform.localPosition = new Vector3 (transform.localPosition.x, fenceLevel [randomValue], transform.localPosition.z);
	}

}
