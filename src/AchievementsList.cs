/*
 * Holds one achievement identifier per field as public static strings, read through the class name
 * without any instance. The class has no methods, so it serves only as a shared table of these
 * values.
 */
using UnityEngine;

/// <summary>
/// Deriving from MonoBehaviour lets it sit on a GameObject, but the static fields belong to the
/// type and are shared rather than held by any attached instance.
/// </summary>
public class AchievementsList : MonoBehaviour {

	/// <summary>
	/// None of the fields is const or readonly, so any code can reassign one at runtime, and every
	/// later reader then gets the new value instead of this initializer.
	/// </summary>
	public static string LoginToGooglePlayGames = "YOUR_ACHIEVEMENT_ID_LOGIN_TO_GOOGLE_PLAY_GAMES";
	public static string Pickup2PowerupsInOneRun = "YOUR_ACHIEVEMENT_ID_PICKUP_2_POWERUPS_IN_ONE_RUN";
	public static string Score1000PointsInOneRun = "YOUR_ACHIEVEMENT_ID_SCORE_1000_POINTS_IN_ONE_RUN";
	public static string Collect500Cells = "YOUR_ACHIEVEMENT_ID_COLLECT_500_CELLS";
	public static string ReachSpaceFighterMission = "YOUR_ACHIEVEMENT_ID_REACH_SPACE_FIGHTER_MISSION";
	public static string Beginner = "YOUR_ACHIEVEMENT_ID_BEGINNER";
	public static string Collect200CellsInOneRun = "YOUR_ACHIEVEMENT_ID_COLLECT_200_CELLS_IN_ONE_RUN";
	public static string Spend2000Cells = "YOUR_ACHIEVEMENT_ID_SPEND_2000_CELLS";
	public static string UpgradeOnePowerup = "YOUR_ACHIEVEMENT_ID_UPGRADE_ONE_POWERUP";
	public static string Hit10Robots = "YOUR_ACHIEVEMENT_ID_HIT_10_ROBOTS";
	public static string Score6000PointsInOneRun = "YOUR_ACHIEVEMENT_ID_SCORE_6000_POINTS_IN_ONE_RUN";
	public static string Intermediate = "YOUR_ACHIEVEMENT_ID_INTERMEDIATE";
	public static string Collect2500Cells = "YOUR_ACHIEVEMENT_ID_COLLECT_2500_CELLS";
	public static string UnlockSecondWorld = "YOUR_ACHIEVEMENT_ID_UNLOCK_SECOND_WORLD";
	public static string Buy1CharacterWithCells = "YOUR_ACHIEVEMENT_ID_BUY_1_CHARACTER_WITH_CELLS";
	public static string UnlockThirdWorld = "YOUR_ACHIEVEMENT_ID_UNLOCK_THIRD_WORLD";
	public static string PickUp5CellMagnets = "YOUR_ACHIEVEMENT_ID_PICK_UP_5_CELL_MAGNETS";
	public static string Expert = "YOUR_ACHIEVEMENT_ID_EXPERT";
	public static string UnlockFourthWorld = "YOUR_ACHIEVEMENT_ID_UNLOCK_FOURTH_WORLD";
	
}
