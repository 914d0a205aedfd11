using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PreviewLabs;
using DentedPixel;

/// <summary>
/// Lays track pieces ahead of the runner from pooled prefabs, recycles those behind, and runs the
/// countdown that ends the bonus run.
/// </summary>
public class BonusLevelGenerator : MonoBehaviour {
	//Spawn Platforms Variables
	public List<GameObject> turnLeftTilePrefabs; //tiles that turn the player left
	public List<GameObject> turnRightTilePrefabs; //tiles that turn the player right
	public List<GameObject> middleTilePrefabs; //tiles that keep the player in a straight line
	private int turnLeftTileCounter; //keep track of the number of turnLeftTiles that have been used
	private int turnRightTileCounter; //keep track of the number of turnRightTiles that have been used
	private int middleTileCounter; //keep track of the number of middleTiles that have been used
	public int lastDirection; //keep track of the last direction that we generated so we don't put too many turns next to eachother
	public int lastNonMiddleDirection;
	/// <summary>
	/// Static and recreated in Start, so it holds only the tiles of the current bonus stage; index
	/// 0 is always the oldest live tile.
	/// </summary>
	public static List<GameObject> generatedTiles; //a list of the spawned object so we can regulate how many have been spawned
	public List<GameObject> limitedFreqTiles;

	private GameObject currentTile; //reference to the sync tiles that spawns on the scene
	private GameObject previousTile; //reference to the previous sync tile to check for the 'lastDirection'
	public Transform offset;
	public int totalGeneratedTiles;
	public int startingSections = 10;

	private Transform playerTransform; //finds the player's transform

	//Collectables variables
	public GameObject[] coinPrefab;

	private float levelDuration;

	void Start () {
		//Gather references
		playerTransform = ThirdPersonUserControl.Instance.transform; //get the player's transform

		// The stored duration in seconds, defaulting to 20 when nothing is saved.
		levelDuration = PlayerPrefs.GetFloat ( "SkyBridgeDuration", 20 );
		InGameMenu.Instance.skyBridgeDisplay.transform.parent.gameObject.SetActive ( true );
		InGameMenu.Instance.skyBridgeDisplay.gameObject.SetActive ( true );
		// Started before any tile exists, so the countdown begins as the stage loads.
		StartCoroutine ( LevelDurationLimit () );

		//Store references
		currentTile = null; //nothing spewned yet
		previousTile = null; //nothing generated yet
		generatedTiles = new List<GameObject>(); //create a list of the syncTiles that are spawned

		//Turn left, turn right, middle tiles logic
		turnLeftTileCounter = 0; //This script hasn't been used yet
		turnRightTileCounter = 0; //This script hasn't been used yet
		middleTileCounter = 0; //This script hasn't been used yet

		//Spawn bonus level with TrashMan to save memory
		for ( int i = 0; i < turnLeftTilePrefabs.Count; i++ ) {
			TrashManRecycleBin turnLeftBin = new TrashManRecycleBin ( turnLeftTilePrefabs [ i ].GetComponent <TrashManRecyclableObject> () );
			turnLeftBin.instancesToPreallocate = 5;
			TrashMan.manageRecycleBin ( turnLeftBin );
		}
		//Spawn bonus level with TrashMan to save memory
		for ( int i = 0; i < turnRightTilePrefabs.Count; i++ ) {
			TrashManRecycleBin turnRightBin = new TrashManRecycleBin ( turnRightTilePrefabs [ i ].GetComponent <TrashManRecyclableObject> () );
			turnRightBin.instancesToPreallocate = 5;
			TrashMan.manageRecycleBin ( turnRightBin );
		}
		//Spawn bonus level with TrashMan to save memory
		for ( int i = 0; i < middleTilePrefabs.Count; i++ ) {
			TrashManRecycleBin middleBin = new TrashManRecycleBin ( middleTilePrefabs [ i ].GetComponent <TrashManRecyclableObject> () );			
			middleBin.instancesToPreallocate = 5;
			TrashMan.manageRecycleBin ( middleBin );
		}

		//Spawn coins
		//Spawn bonus level with TrashMan to save memory
		for ( int i = 0; i < coinPrefab.Length; i++ ) {
			TrashManRecycleBin coinBin = new TrashManRecycleBin ( coinPrefab [ i ].GetComponent <TrashManRecyclableObject> () );
			coinBin.instancesToPreallocate = 50;
			TrashMan.manageRecycleBin ( coinBin );
		}

		// Each pass adds one tile; the argument is not read by GenerateLevel, so this lays exactly
		// startingSections tiles.
		for ( int i = 0; i < startingSections; i++ ) {
			GenerateLevel ( startingSections );
		}
	}

	void Update () {
		//Despawn old objects
		if ( playerTransform.position.z > generatedTiles [ 0 ].transform.position.z + 30 ) {
			RemoveTile ( generatedTiles [ 0 ] );
		}

		// Keeps the live tile count topped up to startingSections, one new tile per frame.
		if ( generatedTiles.Count < startingSections ) {
			GenerateLevel ( 1 );
		}
	}

	//Spawn platforms random, but in certain order like 'S' shape, straight, so there is always placetofall for a player
	public void GenerateLevel ( int sections ) { 

		totalGeneratedTiles ++; //total number of syncTiles that we have generated
		GameObject spawnedTiles = null; //Temporary object to hold the selected prefab
		// The first tile is a random straight placed at this generator's position; every later
		// tile is placed from the previous tile's end point.
		if ( totalGeneratedTiles == 1 ) { //as soon as we start spawning syncTiles, we need to randomly pick one of the middle tiles to generate
			spawnedTiles = TrashMan.spawn ( middleTilePrefabs [ Random.Range ( 0, middleTilePrefabs.Count ) ].name, gameObject.transform.position, Quaternion.identity ); //spawn the selected prefab
			currentTile = spawnedTiles; //save a reference so we can get the enter and exit transforms
			generatedTiles.Add ( currentTile ); //add the curernt tile to our list of spawned syncTiles
			lastDirection = 0;  //the first tile goes straight

			// previousTile is always null on this first pass, so the tile stays at the generator
			// position.
			if ( previousTile ) { //if there is a previous Tile
				Transform position = previousTile.GetComponent <BonusLocations> ().EndTransform; //get it's exitTransform reference

				if ( position ) { //if the referene is set we proceed
					currentTile.transform.rotation = position.rotation; //set the rotation of the current tile to the same as the previous one
					currentTile.transform.position = currentTile.transform.position + ( ( position.position ) - ( currentTile.GetComponent <BonusLocations> ().StartTransform.position ) ); //move the position of the current tile to the same place so that it links up with the previous tile
				}
			}

			previousTile = currentTile; //keep track of the tiles that we spawned after initial tile for our reference

		} else { //all other tiles that we are spawning gets into the following logic

			// The previous end point's x from this generator, rounded to int, picks the next piece: 0
			// allows any piece, -2 forces a right turn, 2 forces a left turn.
			switch ( Mathf.RoundToInt ( ( previousTile.GetComponent <BonusLocations> ().EndTransform ).transform.position.x - transform.position.x ) ) {
			//Align the tiles with different sequence

			case 0:
				// Upper bound is exclusive, so this yields -1, 0 or 1: left, straight or right
				// with equal chance.
				int random = Random.Range ( -1, 2 );
				if ( random == 0 ) {
					// Prefabs in each list are used in rotation by counter, not at random, and
					// wrap back to 0 at the end of the list.
					spawnedTiles = TrashMan.spawn ( middleTilePrefabs [ middleTileCounter ].name, Vector3.zero, Quaternion.identity );
					currentTile = spawnedTiles;
					generatedTiles.Add ( currentTile );
					middleTileCounter++;

					if ( middleTileCounter >= middleTilePrefabs.Count )
						middleTileCounter = 0;
				}
				if ( random == -1 ) {
					spawnedTiles = TrashMan.spawn ( turnLeftTilePrefabs [ turnLeftTileCounter ].name, Vector3.zero, Quaternion.identity );
					currentTile = spawnedTiles;
					generatedTiles.Add ( currentTile );
					turnLeftTileCounter++;

					if ( turnLeftTileCounter >= turnLeftTilePrefabs.Count )
						turnLeftTileCounter = 0;
				}
				if ( random == 1 ) {
					spawnedTiles = TrashMan.spawn ( turnRightTilePrefabs [ turnRightTileCounter ].name, Vector3.zero, Quaternion.identity );
					currentTile = spawnedTiles;
					generatedTiles.Add ( currentTile );
					turnRightTileCounter++;

					if ( turnRightTileCounter >= turnRightTilePrefabs.Count )
						turnRightTileCounter = 0;
				}

				if ( previousTile ) {
					Transform position = previousTile.GetComponent <BonusLocations> ().EndTransform;

					if ( position ) {
						// Copies the previous end's rotation, then shifts the tile by the gap
						// between the previous end and its own start so the two pieces join;
						// rotation must be set first because the start point moves with it.
						currentTile.transform.rotation = position.rotation;
						currentTile.transform.position = currentTile.transform.position + ( ( position.position ) - ( currentTile.GetComponent <BonusLocations> ().StartTransform.position ) );
					}
				}
				previousTile = currentTile;
				break;
			case - 2:
				//the track is on the left side so we generate only turn right tiles
				random = 1;
				if ( random == 1 ) {
					spawnedTiles = TrashMan.spawn ( turnRightTilePrefabs [ turnRightTileCounter ].name, Vector3.zero, Quaternion.identity );
					currentTile = spawnedTiles;
					generatedTiles.Add ( currentTile );
					turnRightTileCounter++;

					if ( turnRightTileCounter >= turnRightTilePrefabs.Count )
						turnRightTileCounter = 0;
				}
				if ( previousTile ) {
					Transform position = previousTile.GetComponent <BonusLocations> ().EndTransform;

					if ( position ) {
						currentTile.transform.rotation = position.rotation;
						currentTile.transform.position = currentTile.transform.position + ( ( position.position ) - ( currentTile.GetComponent <BonusLocations> ().StartTransform.position ) );
					}
				}
				previousTile = currentTile;
				break;
			case 2:
				// Forced left, mirroring the -2 case.
				random = -1;
				if ( random == -1 ) {
					spawnedTiles = TrashMan.spawn ( turnLeftTilePrefabs [ turnLeftTileCounter ].name, Vector3.zero, Quaternion.identity );
					currentTile = spawnedTiles;
					generatedTiles.Add ( currentTile );
					turnLeftTileCounter++;

					if ( turnLeftTileCounter >= turnLeftTilePrefabs.Count )
						turnLeftTileCounter = 0;
				}
				if ( previousTile ) {
					Transform position = previousTile.GetComponent <BonusLocations> ().EndTransform;

					if ( position ) {
						currentTile.transform.rotation = position.rotation;
						currentTile.transform.position = currentTile.transform.position + ( ( position.position ) - ( currentTile.GetComponent <BonusLocations> ().StartTransform.position ) );
					}
				}
				previousTile = currentTile;
				break;
			}
		}
	}
	//Move old platforms to the trash bin
	public void RemoveTile ( GameObject go ) {
		TrashMan.despawn ( go ); //despawn to trash bin
		// The list must be updated with the despawn, or Update keeps testing a pooled tile at
		// index 0.
		generatedTiles.Remove ( go ); //remove from the list of spawned platforms
	}

	//Remove coins from scene
	public void RemoveCoin ( GameObject go ) {
		TrashMan.despawn ( go ); //despawn to trash bin
		// Coins are never added to generatedTiles, so this Remove finds nothing and only the
		// despawn has effect.
		generatedTiles.Remove ( go ); //remove from the list of spawned platforms
	}

	IEnumerator LevelDurationLimit () {
		// Real time is used so the countdown is independent of Time.timeScale; pauses are handled
		// by hand below.
		float startTime = Time.realtimeSinceStartup;
		float currentRealTime = Time.realtimeSinceStartup;

		bool pausedWhileInTimer = false;
		while ( currentRealTime < startTime + levelDuration ) {
			// Bar fills from 1 down to 0; e.g. 5 s into a 20 s run shows 0.75.
			InGameMenu.Instance.skyBridgeDisplay.fillAmount = 1 - ( currentRealTime - startTime ) / levelDuration;

			if ( !InGameMenu.Instance.gamePaused ) { //if the game is not paused
					if ( pausedWhileInTimer ) {
						pausedWhileInTimer = false;
						// On resume, startTime moves forward by the paused span; e.g. paused at 8
						// s for 3 s, startTime rises by 3 and the bar resumes at 8 s elapsed.
						startTime += Time.realtimeSinceStartup - currentRealTime; // we move the start time up by the amount of real time from the current time to when we left the pause.
					}
					// Frozen while paused, so currentRealTime marks the moment the pause began.
					currentRealTime = Time.realtimeSinceStartup;
			} else if ( InGameMenu.Instance.gamePaused ) {
					pausedWhileInTimer = true;
			}
			yield return null;
		}

		// Time is up: 100 damage ends the run before the bar is hidden.
		ThirdPersonUserControl.Instance.TakeDamage ( 100f );
		InGameMenu.Instance.skyBridgeDisplay.transform.parent.gameObject.SetActive ( false );
		InGameMenu.Instance.skyBridgeDisplay.gameObject.SetActive ( false );
	}
}
