/*
 * Fills a track section with pooled prefabs. Start gives every enemy, coin, power-up, particle and
 * obstacle prefab a TrashMan recycle bin, shuffles the prefab arrays, schedules the power-up and
 * obstacle flags, and calls GenerateEnemy once. GenerateEnemy walks the rows under spawnPoints[0].
 * Jump rows get a coin arc, and other rows alternate between a single obstacle and a three-lane
 * mix of enemies, coins and at most one power-up. Index cursors take prefabs in turn and reshuffle
 * an array when its cursor wraps, and generatedObjects records what was placed.
 */
using UnityEngine;
using System.Collections.Generic;
using PreviewLabs;


public class ObjectGenerator : MonoBehaviour {
	
	public int totalEnemiesForThisRound = 50;
	
	private float frequency = 1;
	private GameObject[] enemy;
	/// <summary>
	/// These are cursors into the shuffled enemyPrefab, obstaclesPrefabs and powerUpsPrefabs
	/// arrays. Each one advances after a spawn and returns to 0, with a reshuffle, once it reaches
	/// its array's length.
	/// </summary>
	public int activeEnemy;
	public int activeObstacle;
	public int activePowerup;
	
	public GameObject[] enemyPrefab;
	public GameObject[] coinPrefab;
	
	private int enemyCache = 8;
	
	
	/// <summary>
	/// Set by ActivateSpecialPowerUp and cleared when GenerateEnemy places a power-up, so at most
	/// one power-up is pending at a time.
	/// </summary>
	public bool powerUpsActivate;
	public GameObject[] powerUpsPrefabs;
	
	
	
	public bool obstacleActivate=true;
	/// <summary>
	/// Toggles across non-jump rows and keeps its value between GenerateEnemy calls. When false,
	/// the next row gets enemies and the flag is set; when true, the next row gets an obstacle and
	/// the flag is cleared.
	/// </summary>
	public bool obstacleGenerate = false;
	public GameObject[] obstaclesPrefabs;
	
	
	public List<GameObject> readyToSpawnPowerUps;
	
	/// buffs
	public List<int> powerUpsInventory;

	
	public Transform[] spawnPoints;
	
	private int waveSize=8;
	
	/// <summary>
	/// RemovePowerUp and RemoveEnemy take entries out of this list; DespawnGameObject does not.
	/// </summary>
	public List<GameObject> generatedObjects;

	
	private int curSpawnPoint;
	
	// Bots wave manage variables 
	public float timeLastEnemyActivated;
	public int enemiesSpawnedThisWave;
	
	//particle FX's
	
	public List<Transform> particleEffectsPrefabs;
	
	
	void Awake ()
	{
		
	}
	
	
	
	// Use this for initialization
	void Start () {
		
		
		for (int i=0; i<enemyPrefab.Length;i++)
		{
			
			// Each prefab needs a TrashManRecyclableObject component. Coins get 30 preallocated
			// instances, against 7 coins per line or arc.
			TrashManRecycleBin bin = new TrashManRecycleBin(enemyPrefab[i].GetComponent<TrashManRecyclableObject>());
			bin.instancesToPreallocate = 5;
			TrashMan.manageRecycleBin(bin);
		
		}
		
		for (int i=0; i<coinPrefab.Length;i++)
		{
			
			TrashManRecycleBin bin = new TrashManRecycleBin(coinPrefab[i].GetComponent<TrashManRecyclableObject>());
			bin.instancesToPreallocate = 30;
			TrashMan.manageRecycleBin(bin);
			
		}

		for (int i=0; i<powerUpsPrefabs.Length;i++)
		{
			
			TrashManRecycleBin bin = new TrashManRecycleBin(powerUpsPrefabs[i].GetComponent<TrashManRecyclableObject>());
			bin.instancesToPreallocate = 3;
			TrashMan.manageRecycleBin(bin);
			
		}
		
		
		
		
		
		// preload everything
		for (int i=0; i<particleEffectsPrefabs.Count;i++)
		{
			
			TrashManRecycleBin bin = new TrashManRecycleBin(particleEffectsPrefabs[i].GetComponent<TrashManRecyclableObject>());
			bin.instancesToPreallocate = 5;
			TrashMan.manageRecycleBin(bin);
			
		}
		
		
		
		// obstacles
		for (int i=0; i<obstaclesPrefabs.Length;i++)
		{
			
			TrashManRecycleBin bin = new TrashManRecycleBin(obstaclesPrefabs[i].GetComponent<TrashManRecyclableObject>());
			bin.instancesToPreallocate = 5;
			TrashMan.manageRecycleBin(bin);
			
		}

		
		
		
		// After 5 s, the power-up flag is offered every 10 s and the obstacle flag every 15 s.
		InvokeRepeating("ActivateSpecialPowerUp",5,10);
		InvokeRepeating("ActivateObstacle",5,15);
		

		// Starting false makes the first non-jump row an enemy row.
		obstacleGenerate = false;
		

		obstaclesPrefabs = Shuffle(obstaclesPrefabs);
		powerUpsPrefabs = Shuffle(powerUpsPrefabs);
		
		
		enemyPrefab = Shuffle(enemyPrefab);
		powerUpsPrefabs = Shuffle(powerUpsPrefabs);
		
		
		// Called once directly, so the first rows can already hold a power-up if the player is in
		// the Normal state.
		ActivateSpecialPowerUp();
		
		GenerateEnemy (3,spawnPoints);
		
	}
	
	
	
	// Update is called once per frame
	void Update () {
		

		
	}
	
	
	
	
	/// <summary>
	/// Lays out one row per child of spawnPoints[0]. Each row child has lane children 0, 1 and 2.
	/// numberOfEnemies must not exceed 3, because every slot uses up one lane from freeLanes.
	/// </summary>
	public void GenerateEnemy (int numberOfEnemies, Transform[] spawnPoints)
	{

		// Only spawnPoints[0] is read; this parameter hides the field of the same name.
		for (int i=0;i < spawnPoints[0].transform.childCount;i++)
		{
			

			
			int tmp=0;
			
			// creating list for lines
			List<int> freeLanes = new List<int>() {0,1,2};
			
			
			
			
						// Example with rows A, B, SpawnPointJumpM, C and obstacleGenerate false: A
						// gets enemies and the flag becomes true, B gets an obstacle and the flag
						// becomes false, the jump row gets an arc and leaves the flag alone, and C
						// gets enemies again.
						if (spawnPoints[0].GetChild(i).name.Contains("SpawnPointJump"))
						{
							// generate a coin row for long jump
							if(spawnPoints[0].GetChild(i).name=="SpawnPointJumpM")
							{
								
								// Seven coins form an arc in lane 2. Local z runs from -4.5 to 4.5
								// in steps of 1.5, and y = cos(ii-3)+1 in radians, so ii=3 sits at
								// y=2, ii=2 and 4 near 1.54, ii=1 and 5 near 0.58, and the two
								// ends near 0.01.
								for(int ii=0;ii<7;ii++)
								{
									
									GameObject go=null;
									go = TrashMan.spawn(coinPrefab[0],spawnPoints[0].GetChild(i).GetChild(2).transform.position,spawnPoints[0].GetChild(i).GetChild(2).transform.rotation);
									// Parenting keeps the world position, so the offsets below are
									// applied relative to the lane.
									go.transform.parent = spawnPoints[0].GetChild(i).GetChild(2).transform;
									go.transform.localPosition = new Vector3(go.transform.localPosition.x,Mathf.Cos(ii-3)+1,go.transform.localPosition.z + (ii-3)*1.5f);
									
									generatedObjects.Add(go);


								}
							
							}
							else
							{
								// Other jump rows place the same arc in one random lane.
								int rndm = Random.Range (0,freeLanes.Count);
								
								for(int ii=0;ii<7;ii++)
								{
									
									GameObject go=null;
									
									
									go = TrashMan.spawn(coinPrefab[0],spawnPoints[0].GetChild(i).GetChild(freeLanes[rndm]).transform.position,spawnPoints[0].GetChild(i).GetChild(freeLanes[rndm]).transform.rotation);
									
									if (go)
									{
										go.transform.parent = spawnPoints[0].GetChild(i).GetChild(freeLanes[rndm]).transform;
										go.transform.localPosition = new Vector3(go.transform.localPosition.x,Mathf.Cos(ii-3)+1,go.transform.localPosition.z + (ii-3)*1.5f);
										generatedObjects.Add(go);
									}
									
								}
							}
						}
						
						else if (!spawnPoints[0].GetChild(i).name.Contains("SpawnPointJump") && obstacleGenerate)
					
						{
							
							// row gen activated. obstacle generated
							
							
							obstacleGenerate = false;
							
							
							GameObject go=null;
							

							// freeLanes is still {0,1,2} here, so the obstacle always goes in lane
							// 2.
							go = TrashMan.spawn(obstaclesPrefabs[activeObstacle],spawnPoints[0].GetChild(i).GetChild(freeLanes[2]).transform.position,spawnPoints[0].GetChild(i).GetChild(freeLanes[2]).transform.rotation);
							
							activeObstacle++;
							
							generatedObjects.Add (go);
							
							if (activeObstacle >= obstaclesPrefabs.Length)
							{
								activeObstacle = 0;
								obstaclesPrefabs = Shuffle(obstaclesPrefabs);
							} 
						}
			
						else if (!obstacleGenerate)
						
						{
							
							obstacleGenerate = true;
							// row gen activated, coin and enemies generated
							
							for(int ii=0; ii<numberOfEnemies;ii++)
							{

								int rndm = Random.Range (0,freeLanes.Count);
								tmp++;
								
								// The first two slots always get enemies. The third gets an enemy
								// only on even row indices; on odd rows it becomes a power-up or a
								// coin line.
								if (ii < 2 || i%2 == 0)
								
								{
									
									GameObject go=null;
									
									go = TrashMan.spawn(enemyPrefab[activeEnemy],spawnPoints[0].GetChild(i).GetChild(freeLanes[rndm]).transform.position,spawnPoints[0].GetChild(i).GetChild(freeLanes[rndm]).transform.rotation);
									
									
									
									
									
									
									if (go)
									{
										// get transform from gameobject so we can specify parent
										go.transform.parent = spawnPoints[0].GetChild(i).GetChild(freeLanes[rndm]).transform;
										go.transform.localPosition = new Vector3(go.transform.localPosition.x,go.transform.localPosition.y, go.transform.localPosition.z);
										
										activeEnemy++;
										
										generatedObjects.Add (go);
										
									}

									
								}
								
								else
								{
									// If the player is not in the Normal state now, the flag stays
									// set for a later row.
									if(powerUpsActivate && ThirdPersonUserControl.playerState == "Normal")
									{
										powerUpsActivate = false;
										GeneratePowerUp(freeLanes[rndm], i,spawnPoints);
									}
									else
									{
										
										GenerateCoin (freeLanes[rndm], i, spawnPoints);
			
									}
									
									
								}  

								enemiesSpawnedThisWave++;

								// Removing the used lane keeps the slots of one row in distinct
								// lanes.
								freeLanes.RemoveAt (rndm);
								
								// activeEnemy only advances when a spawn returned an object, but
								// this wrap check runs after every slot.
								if (activeEnemy >= enemyPrefab.Length)
								{
									activeEnemy = 0;
									enemyPrefab = Shuffle(enemyPrefab);
								} 
								
							}
							
						}
		}
		
	}
	
	
	

	
	
	// generate a coin line
	private void GenerateCoin(int selectedLane, int curSpawnPoint, Transform[] spawnPoints)
	{
		
		
		// A lane value other than 0, 1 or 2 places nothing.
		switch (selectedLane)
		{
			
		case 0:
			
				for (int i = 0; i < (7 ); i++)
					
				{
					
					GameObject go = null;
					
					// The local z offset works out to 1.5i - 3, giving -3 to 6. Coin 3 steps +1
					// and coins 4 to 6 step +2 in local x, so the line bends partway along.
					if (i < 3)
					{
						
						go = TrashMan.spawn(coinPrefab[0],spawnPoints[0].GetChild(curSpawnPoint).GetChild(selectedLane).transform.position,spawnPoints[0].GetChild(curSpawnPoint).GetChild(selectedLane).transform.rotation);
						
						if(go)
						{
							go.transform.parent = spawnPoints[0].GetChild(curSpawnPoint).GetChild(selectedLane).transform;
							go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z + (i*1.5f + 3f - 7f)+1); // 1.5f - coin distance, 7 total coins
						}
					}
					
					if (i == 3)
					
					{
						
						go = TrashMan.spawn(coinPrefab[0],spawnPoints[0].GetChild(curSpawnPoint).GetChild(selectedLane).transform.position,spawnPoints[0].GetChild(curSpawnPoint).GetChild(selectedLane).transform.rotation);
						
						if(go)
						{
							go.transform.parent = spawnPoints[0].GetChild(curSpawnPoint).GetChild(selectedLane).transform;
							go.transform.localPosition = new Vector3(go.transform.localPosition.x + 1 , go.transform.localPosition.y, go.transform.localPosition.z + (i*1.5f + 3f - 7f)+1);
						}
						
					}
					
					if (i > 3)
					
					{
						
						go = TrashMan.spawn(coinPrefab[0],spawnPoints[0].GetChild(curSpawnPoint).GetChild(selectedLane).transform.position,spawnPoints[0].GetChild(curSpawnPoint).GetChild(selectedLane).transform.rotation);
						
						if(go)
						{
							go.transform.parent = spawnPoints[0].GetChild(curSpawnPoint).GetChild(selectedLane).transform;
							go.transform.localPosition = new Vector3(go.transform.localPosition.x + 2 , go.transform.localPosition.y, go.transform.localPosition.z + (i*1.5f + 3f - 7f)+1);
						}
						
					}
					
					
					generatedObjects.Add(go);
					
					
				}
				
				break;
			
			
			
		
		case 1:
			
			
			// Lane 1 uses the same z offsets as lane 0, with the sideways shifts reversed to -1
			// and -2 in local x.
			for (int i = 0; i < (7 ); i++)
				
			{
				
				GameObject go = null;
				
				if (i < 3)
				{
					
					go = TrashMan.spawn(coinPrefab[0],spawnPoints[0].GetChild(curSpawnPoint).GetChild(selectedLane).transform.position,spawnPoints[0].GetChild(curSpawnPoint).GetChild(selectedLane).transform.rotation);
					
					if (go)
					{
						go.transform.parent = spawnPoints[0].GetChild(curSpawnPoint).GetChild(selectedLane).transform;
						go.transform.localPosition = new Vector3(go.transform.localPosition.x , go.transform.localPosition.y, go.transform.localPosition.z + (i*1.5f + 3f - 7f)+1);
					}
					
				}

				
				if (i == 3)
				
				{
					
					go = TrashMan.spawn(coinPrefab[0],spawnPoints[0].GetChild(curSpawnPoint).GetChild(selectedLane).transform.position,spawnPoints[0].GetChild(curSpawnPoint).GetChild(selectedLane).transform.rotation);
					
					if (go)
					{
						go.transform.parent = spawnPoints[0].GetChild(curSpawnPoint).GetChild(selectedLane).transform;
						go.transform.localPosition = new Vector3(go.transform.localPosition.x - 1 , go.transform.localPosition.y, go.transform.localPosition.z + (i*1.5f + 3f - 7f)+1);
					}
					
				}
				
				if (i > 3)
				
				{
					
					go = TrashMan.spawn(coinPrefab[0],spawnPoints[0].GetChild(curSpawnPoint).GetChild(selectedLane).transform.position,spawnPoints[0].GetChild(curSpawnPoint).GetChild(selectedLane).transform.rotation);
					
					if (go)
					{
						go.transform.parent = spawnPoints[0].GetChild(curSpawnPoint).GetChild(selectedLane).transform;
						go.transform.localPosition = new Vector3(go.transform.localPosition.x - 2 , go.transform.localPosition.y, go.transform.localPosition.z + (i*1.5f + 3f - 7f)+1);
					}
					
				}
				
				
				
				
				generatedObjects.Add(go);
				
				
				
				
			}
			
			break;
		case 2:
			
			// Lane 2 is a straight line without the +1, so local z runs from -4 to 5.
			for (int i = 0; i < 7; i++) 
				
			{
				
				GameObject go =null;
				
				go = TrashMan.spawn(coinPrefab[0],spawnPoints[0].GetChild(curSpawnPoint).GetChild(selectedLane).transform.position,spawnPoints[0].GetChild(curSpawnPoint).GetChild(selectedLane).transform.rotation);
				
				if (go)
				{
					go.transform.parent = spawnPoints[0].GetChild(curSpawnPoint).GetChild(selectedLane).transform;	
					go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y , go.transform.localPosition.z + (i*1.5f + 3f - 7f));
				}
				generatedObjects.Add(go);
				
			}
			break;
			
			
		}
		
		
		
	}
	
	private void GeneratePowerUp(int selectedLane, int curSpawnPoint, Transform[] spawnPoints)
	{

		GameObject go=null;
		
		
		go = TrashMan.spawn(powerUpsPrefabs[activePowerup],spawnPoints[0].GetChild(curSpawnPoint).GetChild(selectedLane).transform.position,spawnPoints[0].GetChild(curSpawnPoint).GetChild(selectedLane).transform.rotation);
		
		if (go)
		{
			go.transform.parent = spawnPoints[0].GetChild(curSpawnPoint).GetChild(selectedLane).transform;	
			// The power-up sits 2 units above the lane. The cursor advances, and wraps with a
			// reshuffle, only when the spawn returned an object.
			go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y +2, go.transform.localPosition.z);
			activePowerup++;
			generatedObjects.Add(go);
			if (activePowerup >= powerUpsPrefabs.Length)
			{
				activePowerup = 0;
				powerUpsPrefabs = Shuffle(powerUpsPrefabs);
			}
		}

		
		
	}
	
// Generate special buff in normal state 
	public void ActivateSpecialPowerUp()
	{

		
		// Outside the Normal state nothing changes, and a flag set earlier stays set.
		if(ThirdPersonUserControl.playerState == "Normal")
		{
			powerUpsActivate = true;
		}

	}

	
	public void ActivateObstacle()
	
	{
		
		if (!obstacleActivate)
		{
			obstacleActivate = true;
		}
		
	}
	
	
	// UTILS
	
	
	
	public void DespawnGameObject (GameObject go)
	{
		// Returns the object to its pool but leaves it in generatedObjects.
		TrashMan.despawn(go);

	}
	
	
	
	public void RemovePowerUp (GameObject go)
	{
		TrashMan.despawn(go);
		generatedObjects.Remove (go);
		
	}
	
	public void RemoveEnemy (GameObject go)
	{
		// Unity's bool test on objects is false for destroyed or missing objects, so those are
		// ignored.
		if(go)
		{
			TrashMan.despawn(go);
			generatedObjects.Remove (go);
		}
	}
	
	
	public void GenerateEffect (string effectType, Transform pos)
	{

		// The effect is spawned by name and returned to its pool after 3 seconds.
		GameObject go = TrashMan.spawn(effectType, pos.position, pos.rotation);
		
		TrashMan.despawnAfterDelay(go, 3f);
		
		
	}
	
	
	// util function
	private GameObject [] Shuffle (GameObject[] list)
	{
		// Shuffles in place: each position i swaps with a random index in [i, Length), since the
		// int Random.Range excludes its maximum. The same array is returned, so callers that
		// reassign keep the same reference.
		for (int i =0; i < list.Length; i++)
		{

		int random = Random.Range (i, list.Length);
		
		GameObject tmp = list[i];
				
		list[i] = list[random];
		list[random] = tmp;
			
		}

		return list;
	}
	
	
}
