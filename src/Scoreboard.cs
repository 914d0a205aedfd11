/*
 * Holds blue and red team totals on the shared singleton, and AddPoints adds to red when redTeam
 * is true and otherwise to blue.
 */
using UnityEngine;


[AddComponentMenu("Singletons/Scoreboard")]
public class Scoreboard : SingletonMonoBehaviour<Scoreboard>
{
    public int teamBlueScore;
    public int teamRedScore;

    public static void AddPoints(bool redTeam, int points)
    {
        if (!redTeam)
        {
            singleton.teamBlueScore += points;
        }
        else
        {
            singleton.teamRedScore += points;
        }
    }

    //If needed, perform some sort of Manager initialization here
    public static void Initialize()
    {

    }
}
