/*
 * Unity component whose enable and disable callbacks are empty, so attaching it has no runtime
 * effect.
 */
using UnityEngine;

public class LaneRandomize : MonoBehaviour 
{
	private void OnEnable()
	{
	}
	
	private void OnDisable()
	{
	}
}
