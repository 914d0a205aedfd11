/*
 * Declares an empty MonoBehaviour component that holds no state and no behavior.
 */
using UnityEngine;

public class PopUpMessage : MonoBehaviour {
}
