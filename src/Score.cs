/*
 * Stores the player's cells, score, distance and experience in PreviewLabs.PlayerPrefs and mirrors
 * them into UI Text labels. Start binds tagged Text objects to static fields, so the static
 * methods refresh whichever labels were found and otherwise only write storage. AddDistance
 * derives experience from total distance, and UpdateXP raises the unlocked world count at
 * thresholds.
 */
using UnityEngine;
using UnityEngine.UI; // Required when Using UI elements.
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class Score : MonoBehaviour {

	public long forcedCells = 0;
	public bool increaseCells = false;

	long score;
    public static Text scoreText;
	public static Text cellsText;
	public static Text XpText;
	public static Text distanceText;
	public static long scoreInOneRun;
	public long setScorevalue;
	public bool setScore;
	// Use this for initialization
	void Start () 
	{
		if(GameObject.FindGameObjectWithTag("CellsText"))
		{
			cellsText = GameObject.FindGameObjectWithTag("CellsText").GetComponent<Text>();
			UpdateCells();			
		}
		if(GameObject.FindGameObjectWithTag("ScoreText"))
		{
			scoreText = GameObject.FindGameObjectWithTag("ScoreText").GetComponent<Text>();
			UpdateScore();
		}
		if(GameObject.FindGameObjectWithTag("DistanceText"))
		{
			distanceText = GameObject.FindGameObjectWithTag("DistanceText").GetComponent<Text>();
			if(distanceText)
			{
				distanceText.text = "0";
				UpdateDistance ();
			}
		}
		if(GameObject.FindGameObjectWithTag("XpText"))
		{
			XpText = GameObject.FindGameObjectWithTag("XpText").GetComponent<Text>(); 
			UpdateXP ();
		}

	}
	
	public static void AddCells(long newCells)
	{
		// This is a read-modify-write of the stored balance, and the label refreshes only once
		// Start has bound it.
		PlayerPrefs.SetLong(HashIDs.PlayerCellsAmount,PlayerPrefs.GetLong(HashIDs.PlayerCellsAmount) + newCells);
		
		if(cellsText != null)
		{
			UpdateCells();
		}
	}
	
	public static void SubtractCells(long subtractValue)
	{
		// Skipped when the stored balance is zero or less; otherwise the amount is offered as a
		// new largest spend before it is deducted.
		if(PlayerPrefs.GetLong(HashIDs.PlayerCellsAmount) > 0)
		{
			UpdateMaxSpentCells(subtractValue);
			PlayerPrefs.SetLong(HashIDs.PlayerCellsAmount, PlayerPrefs.GetLong(HashIDs.PlayerCellsAmount) - subtractValue);
			if(cellsText != null)
			{
				UpdateCells();
			}
		}
	}
	
	public static void UpdateCells()
	{
		// A missing key is seeded with 0 so the label shows 0.
		if(!PlayerPrefs.HasKey(HashIDs.PlayerCellsAmount))
		{
			PlayerPrefs.SetLong(HashIDs.PlayerCellsAmount,0);
			cellsText.text = string.Empty + PlayerPrefs.GetLong(HashIDs.PlayerCellsAmount);
		}
		if(cellsText)
			cellsText.text = string.Empty + PlayerPrefs.GetLong(HashIDs.PlayerCellsAmount);
	}

	public static void SetHighScore(long  newScoreValue)
	{

		// Only a strictly higher score replaces the record; both the per-run and displayed score
		// keys take it, and it is posted to Facebook when logged in.
		if(newScoreValue > PlayerPrefs.GetLong(HashIDs.ScoreInOneRun,0))
		{
			PlayerPrefs.SetLong(HashIDs.ScoreInOneRun, newScoreValue);
			PlayerPrefs.SetLong(HashIDs.PlayerScoreValue, newScoreValue);
			UpdateScore();
			if(FB.IsLoggedIn)
			{
				FacebookIntegration.Instance.SetHighScore("me",newScoreValue.ToString());
			}
		}
	}

	public static void UpdateScore()
	{
		if(!PlayerPrefs.HasKey(HashIDs.PlayerScoreValue))
		{
			PlayerPrefs.SetLong(HashIDs.PlayerScoreValue,0);
		}
		if(scoreText != null)
		{
			scoreText.text = string.Empty + PlayerPrefs.GetLong(HashIDs.PlayerScoreValue);
		}
	}

	public static void UpdateDistance()
	{
		if(!PlayerPrefs.HasKey(HashIDs.PlayerDistance))
		{

			PlayerPrefs.SetLong(HashIDs.PlayerDistance,0);
		}
	if(distanceText)
			distanceText.text = string.Empty + PlayerPrefs.GetLong(HashIDs.PlayerDistance);
	}

	public static void AddInGameCells(long newCells)
	{
        PlayerPrefs.SetLong(HashIDs.InGameCells, PlayerPrefs.GetLong(HashIDs.InGameCells) + newCells);
	}

	public void SetScore()
	{

	}

	public static long GetScore()
	{
		return PlayerPrefs.GetLong(HashIDs.PlayerScoreValue,0);
	}

	public static void AddDistance(long newDistance)
	{
		PlayerPrefs.SetLong(HashIDs.TotalDistance, PlayerPrefs.GetLong(HashIDs.TotalDistance) + newDistance);
		// Integer division with experience defaulting to 1: at level 1 a total of 2500 gives
		// 2500/1000 = 2 > 1 and raises experience to 2, while 1999 gives 1 and does not; level 2
		// then needs at least 4000. At most one level is gained per call.
		if(PlayerPrefs.GetLong(HashIDs.TotalDistance,0) / (1000 * PlayerPrefs.GetLong(HashIDs.PlayerExperience , 1)) > 1)
		{
			PlayerPrefs.SetLong(HashIDs.PlayerExperience, PlayerPrefs.GetLong(HashIDs.PlayerExperience , 1) + 1);
			UpdateXP();
		}
	}

	public static void UpdateXP()
	{
		if(!PlayerPrefs.HasKey(HashIDs.PlayerExperience))
		{
			PlayerPrefs.SetLong(HashIDs.PlayerExperience,1);		
		}
		if(XpText)
			XpText.text = string.Empty + PlayerPrefs.GetLong(HashIDs.PlayerExperience);


		// The thresholds only raise the stored world count: at experience 12 the first two checks
		// set it to 2 and then 3, and the 15 check is skipped.
		if(GetXP() >= 5 && PlayerPrefs.GetInt(HashIDs.UnlockedWorlds) < 2)
		{
			PlayerPrefs.SetInt(HashIDs.UnlockedWorlds, 2);
		}

		if(GetXP() >= 10 && PlayerPrefs.GetInt(HashIDs.UnlockedWorlds) < 3)
		{
			PlayerPrefs.SetInt(HashIDs.UnlockedWorlds, 3);
		}

		
		if(GetXP() >= 15 && PlayerPrefs.GetInt(HashIDs.UnlockedWorlds) < 4)
		{
			PlayerPrefs.SetInt(HashIDs.UnlockedWorlds, 4);
		}
	}

	public static long GetXP()
	{
		// Defaults to 0 when the key is absent, unlike UpdateXP and AddDistance, which treat a
		// missing experience as 1.
		return PlayerPrefs.GetLong(HashIDs.PlayerExperience, 0);
	}

	public static bool UpdateLongestRun(long currentDistance)
	{
		// Returns true only for a strictly greater distance, and an equal value leaves the record
		// and returns false.
		if(currentDistance > PlayerPrefs.GetLong(HashIDs.LongestRun))
		{
			PlayerPrefs.SetLong(HashIDs.LongestRun, currentDistance);
			return true;
		}
		return false;
	}
	
	public static bool UpdateMaxColelctedCells(long currentCells)
	{
		if(currentCells > PlayerPrefs.GetLong(HashIDs.MaxCollectedCells))
		{
			PlayerPrefs.SetLong(HashIDs.MaxCollectedCells, currentCells);
			return true;
		}
		return false;
	}

	public static void UpdateMaxSpentCells(long currentSpentCells)
	{
		if(currentSpentCells > PlayerPrefs.GetLong (HashIDs.MaxSpentCells,0))
		{
			PlayerPrefs.SetLong(HashIDs.MaxSpentCells, currentSpentCells );
		}
	}
	// Update is called once per frame
	void Update ()
	{
		// While increaseCells stays ticked, the stored balance is overwritten with forcedCells
		// every frame, so other changes to cells do not last.
		if(increaseCells)
		{
			PlayerPrefs.SetLong(HashIDs.PlayerCellsAmount, forcedCells);
			UpdateCells();
		}
		// Writes setScorevalue into the experience key, not the score key, every frame while
		// setScore is set.
		if(setScore)
		{
		    PlayerPrefs.SetLong(HashIDs.PlayerExperience, setScorevalue);
		}
	}

	public void OnApplicationQuit()
	{
	}
}
