/*
 * Holds the names that Score uses as PreviewLabs.PlayerPrefs keys, plus a few ad and sharing
 * settings, as static fields read without an instance.
 */
using UnityEngine;

public class HashIDs : MonoBehaviour {

	/// <summary>
	/// The fields are static but not readonly, so assigning one anywhere changes the key that every
	/// later read and write uses.
	/// </summary>
	public static string VersionUpdate10 = "VersionUpdate10";
	public static string VersionUpdate11 = "VersionUpdate11";

	public static string SavedFirstRun = "SavedFirstRun";
	
	/// <summary>
	/// SetHighScore writes the same new record here and to ScoreInOneRun, and UpdateScore displays
	/// this one.
	/// </summary>
	public static string PlayerScoreValue = "PlayerScoreValue";
	
	public static string PreviousLevelName = "PreviousLevelName";
	 
	public static string CurrentSelectedCharacter = "CurrentSelectedCharacter";
	
	public static string FacebookLiked = "FacebookLiked";

	public static string PlayerUnlockedCharacter = "PlayerUnlockedCharacter";

	/// <summary>
	/// This is the stored cell balance, and Score seeds it with 0 when it is absent.
	/// </summary>
	public static string PlayerCellsAmount = "PlayerCellsAmount";
	
	public static string PlayerDistance = "PlayerDistance";

	public static string InGameCells = "InGameCells";

	public static string LevelBeforeSkyBridge = "LevelBeforeSkyBridge";

	public static string LongestRun = "LongestRun";

	public static string MaxCollectedCells = "MaxCollectedCells";

    public static string TotalDistance = "TotalDistance";
 
    /// <summary>
    /// Score treats a missing experience as 1 in AddDistance and UpdateXP, but GetXP reads it with
    /// a default of 0.
    /// </summary>
    public static string PlayerExperience = "PlayerExperience";

	public static string UnityAdsID = "YOUR_UNITY_ADS_ID";

	public static int AdsShowFrequency = 5;//Show ADS in GAMEOVER evry 5 game

	public static int FBPanelShowFrequency = 6;//Show Connect to FB in GAMEOVER evry 6 game

	public static string NumberOfActivatedAds = "NumberOfActivatedAds";


	public static string RemoveAds = "remove_ads";

	public static string DoubleYourCells = "double_your_cells";
 
	public static string LoggedInToGoogle = "LoggedInToGoogle";
	
	public static string LoggedInToFacebook= "LoggedInToFacebook";


	public static string AudioON = "AudioON";


    public static string Pickup2PowerupsInOneRun = "Pickup2PowerupsInOneRun";

	public static string ScoreInOneRun = "ScoreInOneRun";



	public static string TotalPlayedGames = "TotalPlayedGames";
	

    public static string ReachSpaceFighter = "ReachSpaceFighter";
	
	public static string MaxSpentCells = "MaxSpentCells";

	public static string NumberOfUpgrades = "NumberOfUpgrades";

    public static string NumberOfKilledRobots = "NumberOfKilledRobots";

    public static string BoughtCharacters = "BoughtCharacters";

    public static string TotalCollectedMagnets = "TotalCollectedMagnets";

    public static string CloudDataLoadedOnce = "CloudDataLoadedOnce";

    /// <summary>
    /// This key is stored with SetInt rather than SetLong, and UpdateXP raises it to 2, 3 and 4 at
    /// experience 5, 10 and 15.
    /// </summary>
    public static string UnlockedWorlds = "UnlockedWorlds";

}
