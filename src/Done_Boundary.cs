using UnityEngine;

/// <summary>
/// The edges of the fighter stage. Done_PlayerController clamps the ship's x and z between them;
/// the values are filled in the scene.
/// </summary>
[System.Serializable]
public class Done_Boundary
{
	public float xMin, xMax, zMin, zMax;
}
