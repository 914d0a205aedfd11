/*
 * Moves a rigidbody with gravity applied by hand, and turns jump or slide requests into velocity
 * changes when a downward ground ray hits. The requests come from the Jump button or from
 * SwipeManager's static flags. Each physics step copies the flags, handles a jump, then a slide,
 * then adds the downward force. The static grounded flag can be read by any script; it is set by
 * ray checks and set true by any staying collision.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(CapsuleCollider))]
public class RigidbodyJump : MonoBehaviour
{
    public bool applyJump;
    public bool applySlide;

    public float speed = 10.0f;
    public float gravity = 10.0f;
    public float maxVelocityChange = 10.0f;
    public bool canJump = true;
    public float jumpHeight = 2.5f;
    public float groundThreshold = 0.1f;
    public float jumpSpeed = 10.0f;
    public float distToGround;
    public static bool grounded = false;

    void Awake()
    {
        GetComponent<Rigidbody>().freezeRotation = true;
        // Gravity is off because FixedUpdate adds its own downward force each step.
        GetComponent<Rigidbody>().useGravity = false;
        // Half the collider's height: from the centre of a collider 2 units tall the ground ray
        // is 1.1 long.
        distToGround = GetComponent<Collider>().bounds.extents.y; 
    }

    void FixedUpdate()
    {
        applyJump = SwipeManager.applyJump;
        applySlide = SwipeManager.applySlide;
        if(SwipeManager.strafeLeft || SwipeManager.strafeRight)
        {
            grounded = IsGrounded();
        }
        // We apply gravity manually for more tuning control
        if (canJump && Input.GetButton("Jump") || applyJump)
        {
            applyJump = false;
            if (IsGrounded())
            {

                // Velocity is replaced, not added to. With jumpHeight 2.5 and gravity 10, the
                // upward speed is sqrt(50), about 7.07. The forward speed scales with mass.
                GetComponent<Rigidbody>().velocity = new Vector3(0, CalculateJumpVerticalSpeed(), jumpSpeed * GetComponent<Rigidbody>().mass);
                Debug.Log("grounded and Jumping");
                grounded = false;
            }
        }
        else
            {
                grounded = IsGrounded();
            }

        if (applySlide)
        {
            applySlide = false;
            if (IsGrounded())
            {
                GetComponent<Rigidbody>().velocity = new Vector3(0, 0, jumpSpeed * GetComponent<Rigidbody>().mass * 1.5f);
                Debug.Log("Sliding");
            }
        }

        // The force is scaled by mass, so the acceleration equals gravity whatever the mass.
        GetComponent<Rigidbody>().AddForce(new Vector3(0, -gravity * GetComponent<Rigidbody>().mass, 0));
    }

    void OnCollisionStay()
    {
        grounded = true;
    }

    float CalculateJumpVerticalSpeed()
    {
        // From the jump height and gravity we deduce the upwards speed 
        // for the character to reach at the apex.
        return Mathf.Sqrt(2 * jumpHeight * gravity);
    }

    public bool IsGrounded()
    {
        if(Physics.Raycast(transform.position, -Vector3.up, distToGround + groundThreshold))
        {
            return true;
        }
        return false;
    }
}
