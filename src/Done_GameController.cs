/*
 * Runs a level. Start reads the level duration from prefs, fills the fuel bar, registers TrashMan
 * bins for every hazard and both shot prefabs, then starts SpawnWaves. SpawnWaves waits startWait,
 * launches the LevelDurationLimit timer, and spawns hazardCount random hazards per wave. Other
 * scripts spawn and despawn through SpawnShots and Destroy, and call GameOver to flag the end.
 * Either the timer running out or a game over seen after a wave sets restart, and from then on
 * Update asks SceneFadeInOut to load the next level every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Done_GameController : MonoBehaviour
{	
    //timer    
    float levelDuration;
    float startTime;   
    public GameObject[] hazards;
    public GameObject enemyShot;
    public GameObject playerShot;	
	public Vector3 spawnValues;
	public int hazardCount;
	public float spawnWait;
	public float startWait;
	public float waveWait;
    public Text scoreText;
	private bool gameOver;
	private bool restart;
	private int score;
    public GameObject pausePanel;
    private float timeScale;

    void Start () 
	{
        levelDuration = PreviewLabs.PlayerPrefs.GetFloat("FighterDuration", 20f);
        InGameMenu.Instance.fuelLevel.value = 1f;

        gameOver = false;
		restart = false;
        startTime = 0f;

        // Each prefab must carry a TrashManRecyclableObject component, and every bin preallocates
        // five instances.
        for(int i = 0; i < hazards.Length; i++)
        {
            TrashManRecycleBin Recycle_hazard_Bin = new TrashManRecycleBin(hazards[i].GetComponent<TrashManRecyclableObject>());
            Recycle_hazard_Bin.instancesToPreallocate = 5;
            TrashMan.manageRecycleBin(Recycle_hazard_Bin);
        }

        TrashManRecycleBin Recycle_enemy_Bin = new TrashManRecycleBin(enemyShot.GetComponent<TrashManRecyclableObject>());
        Recycle_enemy_Bin.instancesToPreallocate = 5;
        TrashMan.manageRecycleBin(Recycle_enemy_Bin);

        TrashManRecycleBin Recycle_player_Bin = new TrashManRecycleBin(playerShot.GetComponent<TrashManRecyclableObject>());
        Recycle_player_Bin.instancesToPreallocate = 5;
        TrashMan.manageRecycleBin(Recycle_player_Bin);

        StartCoroutine (SpawnWaves ());
	}
	
	void Update ()
	{
		if (restart)
        {
            SceneFadeInOut.Instance.LoadNextLevel();
		}
	}
	
	IEnumerator SpawnWaves ()
	{
		yield return new WaitForSeconds (startWait);
        StartCoroutine(LevelDurationLimit());
        while (true)
		{
			for (int i = 0; i < hazardCount; i++)
			{
				GameObject hazard = hazards [Random.Range (0, hazards.Length)];
				// x is random within plus or minus spawnValues.x while y and z stay fixed; e.g.
				// spawnValues (6, 0, 16) gives positions from (-6, 0, 16) to (6, 0, 16).
				Vector3 spawnPosition = new Vector3 (Random.Range (-spawnValues.x, spawnValues.x), spawnValues.y, spawnValues.z);
				Quaternion spawnRotation = Quaternion.identity;
 
                TrashMan.spawn(hazard, spawnPosition, spawnRotation);

                yield return new WaitForSeconds (spawnWait);
			}
			yield return new WaitForSeconds (waveWait);
			
			// gameOver is checked only after a full wave plus waveWait, so a game over mid-wave
			// lets the wave finish before restart is set.
			if (gameOver)
			{
                restart = true;
				break;
			}
		}
	}

    public void SpawnShots(GameObject shot, Vector3 pos, Quaternion rot, GameObject parent)
    {
        TrashMan.spawn(shot,pos, rot);
    }

	public void GameOver ()
	{
		gameOver = true;
	}

    public void Destroy(GameObject go)
    {
        TrashMan.despawn(go);
    }

    public void MainMenu()
    {
        Time.timeScale = 1f;
        Application.LoadLevel(0);
    }

    IEnumerator LevelDurationLimit()
    {
        float startTime = Time.realtimeSinceStartup;
        float currentRealTime = Time.realtimeSinceStartup;
        // Measure playtime only after level load, not after pause
        bool pausedWhileInTimer = false;
        while (currentRealTime < startTime + levelDuration)
        {
            InGameMenu.Instance.fuelLevel.value = 1- (currentRealTime - startTime) / levelDuration;
            if (!InGameMenu.Instance.gamePaused)
            {
                if (pausedWhileInTimer)
                {
                    pausedWhileInTimer = false;
                    // Moves startTime later by the paused span, because currentRealTime stopped
                    // updating at the last unpaused frame; e.g. a 3 s pause shifts startTime 3 s
                    // and the fuel bar resumes where it stopped.
                    startTime = startTime + Time.realtimeSinceStartup - currentRealTime;
                }
                currentRealTime = Time.realtimeSinceStartup;
            }
            else if (InGameMenu.Instance.gamePaused)
            {
                pausedWhileInTimer = true;
            }
            yield return null;
        }
        restart = true;
    }
}
