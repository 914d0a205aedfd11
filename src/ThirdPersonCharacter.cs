using UnityEngine;

/// <summary>
/// Moves the player's Rigidbody as ThirdPersonUserControl asks on every physics step: runs at the
/// move velocity facing its direction, jumps and slides. Jumps and slides start only on the
/// ground.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(CapsuleCollider))]
public class ThirdPersonCharacter : MonoBehaviour
{
    private float jumpPower = 6f;               // Upward speed a jump starts with.
    private float slideDuration = 1f;           // Seconds the collider stays lowered.
    private float groundCheckDistance = 0.1f;   // How far below the feet the ground still counts.

    private Rigidbody body;
    private CapsuleCollider capsule;
    private float standingHeight;
    private Vector3 standingCenter;
    private float slideTimer;

    void Awake()
    {
        body = GetComponent<Rigidbody>();
        capsule = GetComponent<CapsuleCollider>();
        standingHeight = capsule.height;
        standingCenter = capsule.center;
    }

    /// <summary>
    /// move is the horizontal velocity in units a second. lookPos is where the player looks; it
    /// does not steer the body.
    /// </summary>
    public void Move(Vector3 move, bool crouch, bool slide, bool dead, bool jump, Vector3 lookPos)
    {
        if (dead)
        {
            // A dead player stops where it is; gravity still brings it down.
            body.velocity = new Vector3(0f, body.velocity.y, 0f);
            return;
        }

        bool onGround = OnGround();
        Vector3 velocity = new Vector3(move.x, body.velocity.y, move.z);
        if (jump && onGround)
        {
            velocity.y = jumpPower;
        }
        body.velocity = velocity;

        if (move.x != 0f || move.z != 0f)
        {
            transform.LookAt(transform.position + new Vector3(move.x, 0f, move.z));
        }

        if (slideTimer > 0f)
        {
            // The slide ends after slideDuration seconds of scaled time, and the flag that
            // ThirdPersonUserControl left set is cleared.
            slideTimer -= Time.deltaTime;
            if (slideTimer <= 0f)
            {
                capsule.height = standingHeight;
                capsule.center = standingCenter;
                ThirdPersonUserControl.slide = false;
            }
        }
        else if ((slide || crouch) && onGround)
        {
            // Half the height with the bottom kept in place, so the player ducks under obstacles.
            slideTimer = slideDuration;
            capsule.height = standingHeight / 2f;
            capsule.center = standingCenter - Vector3.up * (standingHeight / 4f);
        }
    }

    /// <summary>
    /// True when a short ray down from just above the feet hits a collider.
    /// </summary>
    public bool OnGround()
    {
        RaycastHit hit;
        return Physics.Raycast(transform.position + Vector3.up * 0.1f, -Vector3.up, out hit)
            && hit.distance <= 0.1f + groundCheckDistance;
    }
}
