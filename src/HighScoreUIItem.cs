/*
 * Fills one leaderboard row for a friend and hides the dare button on the logged-in player's own
 * row.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighScoreUIItem : MonoBehaviour
{
    public Text friendName;

    public RawImage friendProfilePicture;

    public Text friendScore;

    public Text friendRank;

    public string friendId;

    public GameObject dareButton;

    // Use this for initialization
    void Start()
    {
        // The static string.Equals also returns true when both ids are null.
        if (string.Equals(FB.UserId, friendId))
        {
            dareButton.SetActive(false);
        }
    }
}
