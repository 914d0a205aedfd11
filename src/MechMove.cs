using UnityEngine;

/// <summary>
/// Walks its object forward, along its own heading, at walkingSpeed units a second. SetSpeed reads
/// walkingSpeed as the enemies' speed.
/// </summary>
public class MechMove : MonoBehaviour
{
    public float walkingSpeed = 1f;

    void Update()
    {
        // Scaled by frame time, so the walk slows and stops with Time.timeScale.
        transform.position += transform.forward * walkingSpeed * Time.deltaTime;
    }
}
