using UnityEngine;

/// <summary>
/// The head bob of the running player. ThirdPersonUserControl switches it off during the missile
/// power-up and ReusedObjectsController sets it from the audio setting; only enabled is used.
/// </summary>
public class ThirdPersonHeadBob : MonoBehaviour
{
}
