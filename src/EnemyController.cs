/*
 * Moves one enemy along a single axis each physics step, opposite to the player's current
 * direction of travel, and loops randomized footstep sounds. The enemy only moves while
 * walkingSpeed is nonzero. Enabling resets it to zero, and a Player-tagged trigger contact raises
 * or zeroes it, but only while a repeating distance test finds the player within dangerDistance. A
 * second coroutine replays a random clip from sounds at a fixed interval.
 */
using UnityEngine;
using System.Collections;
using PreviewLabs;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(Rigidbody))]


public class EnemyController : MonoBehaviour
{
	private Vector3 targetVelocity; 
	private Animation anim;
	public AnimationClip Walk;
	public AnimationClip Attack;
	private float walkingSpeed = 4; 
	public float walkingSmooth = 3; 
	private Transform thisTransform;
	private GameObject player;
	/// <summary>
	/// Measured in world units from this transform to the player. Trigger callbacks act only while
	/// the player is closer than this.
	/// </summary>
	private float dangerDistance = 50f; 
	private bool activateMove;
	public string audioGroupName; 
	public AudioClip[] sounds;
	private AudioSource audioSource;
	private bool step = true;
	private float audioStepLengthWalk = 0.45f;
	
	
	void Start()
	{

		thisTransform = transform;
		audioSource = gameObject.GetComponent<AudioSource>();
		
		// ThirdPersonUserControl.Instance must already exist when an enemy starts, or this line
		// throws.
		player = ThirdPersonUserControl.Instance.gameObject;
		StartCoroutine("DoCheck");
		
		StartCoroutine (WaitForFootSteps());
		
		audioStepLengthWalk = Random.Range (0.25f, 0.45f);
		

	}
	

	
	

	void Update()
	{
			
	}


	
	void FixedUpdate () {

		switch (ThirdPersonUserControl.currentPlayerDirection) {
			case "Forward":

			// Forward, Back and the default case freeze X position, while Right and Left freeze Z,
			// so the body stays on the line it walks along. Every rotation stays frozen.
			GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationX| RigidbodyConstraints.FreezeRotationY| RigidbodyConstraints.FreezeRotationZ;

			// The target is always walkingSpeed away from the body, and Time.deltaTime here
			// returns the fixed step. Each step therefore moves min(walkingSpeed, deltaTime *
			// walkingSmooth): with a 0.02 s step and walkingSmooth 3 that is 0.06 units toward -Z,
			// and no movement at all when walkingSpeed is 0.
			thisTransform.position = Vector3.MoveTowards (thisTransform.position,  new Vector3 (GetComponent<Rigidbody> ().position.x, GetComponent<Rigidbody> ().position.y, GetComponent<Rigidbody> ().position.z - walkingSpeed), Time.deltaTime * walkingSmooth);
			
			break;
			
			
			case "Right":

			GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX| RigidbodyConstraints.FreezeRotationY| RigidbodyConstraints.FreezeRotationZ;

			thisTransform.position = Vector3.MoveTowards (thisTransform.position,  new Vector3 (GetComponent<Rigidbody> ().position.x - walkingSpeed, GetComponent<Rigidbody> ().position.y, GetComponent<Rigidbody> ().position.z), Time.deltaTime * walkingSmooth);
			
			break;
			
			
			case "Left":

			GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX| RigidbodyConstraints.FreezeRotationY| RigidbodyConstraints.FreezeRotationZ;

			thisTransform.position = Vector3.MoveTowards (thisTransform.position,  new Vector3 (GetComponent<Rigidbody> ().position.x + walkingSpeed, GetComponent<Rigidbody> ().position.y, GetComponent<Rigidbody> ().position.z), Time.deltaTime * walkingSmooth);
			
			break;
			
			
			case "Back":

			GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationX| RigidbodyConstraints.FreezeRotationY| RigidbodyConstraints.FreezeRotationZ;

			thisTransform.position = Vector3.MoveTowards (thisTransform.position,  new Vector3 (GetComponent<Rigidbody> ().position.x, GetComponent<Rigidbody> ().position.y, GetComponent<Rigidbody> ().position.z + walkingSpeed), Time.deltaTime * walkingSmooth);
			
			break;
			
			
			// Any unrecognized direction string moves the enemy the same way as Forward.
			default:

			GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationX| RigidbodyConstraints.FreezeRotationY| RigidbodyConstraints.FreezeRotationZ;

			thisTransform.position = Vector3.MoveTowards (thisTransform.position,  new Vector3 (GetComponent<Rigidbody> ().position.x, GetComponent<Rigidbody> ().position.y, GetComponent<Rigidbody> ().position.z - walkingSpeed), Time.deltaTime * walkingSmooth);
			
			break;
		}

	}
	



	void OnTriggerEnter (Collider other)
	{
		// activateMove comes from ProximityCheck, so a player touching the trigger from farther
		// than dangerDistance leaves the speed unchanged.
		if (activateMove)
		{
			if (other.gameObject.tag == "Player") {
				walkingSpeed = 6f;
		}
		}
	}

	
	

	void OnTriggerExit (Collider other)
	{
		if (activateMove)
		{
			if (other.gameObject.tag == "Player") {
				walkingSpeed = 0f;
			}
		}
	}



	
	
	void OnEnable()
	{
		// This runs before Start and on every re-enable, so the initializer value 4 is overwritten
		// and the enemy stays still until the player enters its trigger.
		walkingSpeed = 0f;
	}
	
	
	private void ProximityCheck ()
	{


			if(Vector3.Distance(transform.position, player.transform.position) < dangerDistance )
						{
							activateMove = true;
						}
						else
						{
							activateMove = false;
						}



				
				
	}
	
	
	IEnumerator DoCheck ()
	{
		for(;;)
		{	
			// Every 0.1 s the distance to the player decides whether triggers may move the enemy.
			ProximityCheck();
			yield return new WaitForSeconds(0.1f);
			activateMove = false;
		}
	}
	

	
	
	/// COROUTINES
	IEnumerator WaitForFootSteps ()
	
	{
		
		for (;;)
			
		{
			
			if (!GetComponent<AudioSource>().isPlaying)
			PlaySound();
			
			// Waits for the length of the AudioSource's assigned clip, which PlayOneShot does not
			// change. The interval is set by that clip, not by the random sound just played, so
			// the source needs a clip assigned.
			yield return new WaitForSeconds(GetComponent<AudioSource>().clip.length); 
			
			PlaySound();
			
		}
		

		
		
	}
	
	// PrivateFunctions
	
	private void PlaySound()
	{
		
		// Nothing plays when sounds is empty or when the stored audio setting, read with a default
		// of true, is off.
		if (sounds.Length > 0)
		{
			
			if (PreviewLabs.PlayerPrefs.GetBool(HashIDs.AudioON, true)) 
				
			{
				
		AudioClip soundToPlay = sounds[Random.Range(0, sounds.Length)];
		
		audioSource.pitch = Random.Range (0.98f,1.02f);
				
				audioSource.PlayOneShot(soundToPlay,Random.Range(0.8f,1.2f));
				
			}
			
			
		}
		
	}
	

	}
