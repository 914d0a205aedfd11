/*
 * Holds the text labels and record badge images that InGameMenu.GameOver fills in when a run ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverPanel : MonoBehaviour
{
    public Text distance;
    public Text cells;
	public Text totalCells;
    public Text score;
	public Text totalDistance;

	public Image newLongestDistance;
    public Image newCollectedCells;
    public Image newHighScore;
}
