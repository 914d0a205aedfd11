using UnityEngine;

/// <summary>
/// The type of ThirdPersonUserControl.levelGenerator. The level rows themselves are laid out by
/// ObjectGenerator, so nothing calls this.
/// </summary>
public class LevelGenerator : MonoBehaviour
{
}
