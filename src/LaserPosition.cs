/*
 * Each time the object is enabled, it moves to the height held in the shared static fenceLevel.
 */
using UnityEngine;

public class LaserPosition : MonoBehaviour
{
	
	public static float fenceLevel = 0;
	
	
	void OnEnable ()
	{
		// Only y changes, and x and z are kept; changing fenceLevel later doesn't move objects
		// that are already enabled.
		transform.position = new Vector3(transform.position.x, fenceLevel, transform.position.z);
	}
}
