/*
 * On Player contact it plays the hit clip when audio is on. Unless playerState is ShieldCollection
 * or MissileCollection, it counts a killed robot when the parent has an EnemyController, then
 * damages the player. Every Player contact spawns the effect named after the explosion transform
 * through the ObjectGenerator found by tag in Start, and removes despawnGameObject when
 * despawnEnemy is set.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class EnemyCollision : MonoBehaviour
{
    public float damageAmount = 20f;
    public AudioClip playerHitEnemy;

	public Transform explosion;
    private ThirdPersonUserControl thirdPersonUserControl;

    public bool despawnEnemy;
    public GameObject despawnGameObject;

    private ObjectGenerator objectGenerator;

    void Start()
    {
        thirdPersonUserControl = ThirdPersonUserControl.Instance;
        if (thirdPersonUserControl == null)
        {
            Debug.Log("Cannot find 'ThirdPersonUserControl' script");
        }

        objectGenerator = GameObject.FindWithTag("ObjectGenerator").GetComponent<ObjectGenerator>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            if(playerHitEnemy && PreviewLabs.PlayerPrefs.GetBool(HashIDs.AudioON, true))
            {
                AudioSource.PlayClipAtPoint(playerHitEnemy, transform.position);
            }

            if (ThirdPersonUserControl.playerState != "ShieldCollection" && ThirdPersonUserControl.playerState != "MissileCollection")
            {
                if (transform.parent != null && transform.parent.GetComponent<EnemyController>())
                {
                    PreviewLabs.PlayerPrefs.SetLong(HashIDs.NumberOfKilledRobots, PreviewLabs.PlayerPrefs.GetLong(HashIDs.NumberOfKilledRobots, 0) + 1);
                }
                // The inspector value is overwritten from the HealthDuration pref: the default of
                // 2 gives 100 / 2 = 50 damage per hit, and 5 gives 20.
                damageAmount = (100 / PreviewLabs.PlayerPrefs.GetFloat("HealthDuration", 2));
                ThirdPersonUserControl.Instance.TakeDamage(damageAmount);
            }

            objectGenerator.GenerateEffect(explosion.name, transform);

            if (despawnEnemy)
            {
                objectGenerator.RemoveEnemy(despawnGameObject);
            }

        }
    }

}
