/*
 * On each enable, picks a random rotationValue entry as the local Y rotation, zeroing X and Z.
 */
using UnityEngine;

public class RandomRotationY : MonoBehaviour {

	public float[] rotationValue = new float[] {0,180};
	

	void OnEnable () 
	{
		int randomValue = Random.Range (0, rotationValue.Length);
		transform.localRotation = Quaternion.Euler(0,rotationValue[randomValue],0);
	}
}
