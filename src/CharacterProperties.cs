using UnityEngine;

/// <summary>
/// One playable character of the menu: whether the player owns it, its price in cells and the
/// name MenuManager shows.
/// </summary>
public class CharacterProperties : MonoBehaviour
{
    public bool unlocked;
    public int cost;
    public string characterName;
}
