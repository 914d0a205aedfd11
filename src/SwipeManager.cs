/*
 * Turns swipes from TouchKit, and arrow keys, into one-lane sideways moves of the player and into
 * static jump and slide flags. Update clears the flags, eases the player toward the target lane,
 * then polls the keys. Swipe events come through the recognizer callback and set the same state.
 * The lanes sit at x = -shiftAmount, 0 and +shiftAmount. RigidbodyJump reads applyJump and
 * applySlide in its physics step.
 */
using UnityEngine;

public class SwipeManager : MonoBehaviour
{
    public GameObject Player, Player_Dummy;
    public Rigidbody PlayerRigidBody;
    public float percentsPerSecond = 0.001f,shiftSmooth=3.0f;

    public float currentPathPercent;
    private Vector3 currentPath;
    public float shiftAmount=1.0f;
    public static bool applyJump;
    public static bool applySlide;
    public static bool strafeRight;
    public static bool strafeLeft;

    public static bool enablePath = false;

    private float _allowedVariance = 35f;
    private float _minimumDistance = 40f;
    public TKSwipeRecognizer recognizer;

    void FixedUpdate()
    {
        
    }

    void Start()
    {
        recognizer = new TKSwipeRecognizer(TKSwipeDirection.Left | TKSwipeDirection.Right | TKSwipeDirection.Up | TKSwipeDirection.Down, _allowedVariance, _minimumDistance);
        // Runs each time TouchKit recognizes a swipe; completedSwipeDirection picks the move.
        recognizer.gestureRecognizedEvent += (r) => {
            Debug.Log("swipe recognizer fired: " + r);
            detectedSwipe(r.completedSwipeDirection);

        };
        TouchKit.addGestureRecognizer(recognizer);

        // The starting target is the current position, so the player stays put until the first
        // move.
        currentPath = Player.transform.localPosition;
    }


    void Update()
    {
        // A key press later in this Update sets the flags again, so they hold until the next
        // frame's Update clears them. They reach RigidbodyJump only if a physics step runs in
        // between.
        applyJump = false;
        applySlide = false;
        strafeRight = false;
        strafeLeft = false;

        // Moves a fraction deltaTime times shiftSmooth of the remaining gap each frame. With 3 at
        // 60 frames per second that is 5%, so the player nears the lane without landing exactly on
        // it.
        Player.transform.localPosition = Vector3.Lerp(Player.transform.localPosition, currentPath, Time.deltaTime * shiftSmooth);

        detectedKey();
    }


    void detectedSwipe(TKSwipeDirection direction)
    {
        Debug.Log("swipe direction: " + direction);

        // gets swipe left
        if (direction == TKSwipeDirection.Left)
        {
            // From the centre (x within half shiftAmount), left targets -shiftAmount; from the
            // right lane it targets 0. With shiftAmount 1, x 0.2 goes to -1 and x 0.8 goes to 0. A
            // player in the left lane, or exactly at x 0.5, matches neither test and does not
            // move.
            if ((Player.transform.localPosition.x > -shiftAmount * 0.5f) && (Player.transform.localPosition.x < (shiftAmount * 0.5f)))
                currentPath = new Vector3(-shiftAmount, Player.transform.localPosition.y, Player.transform.localPosition.z);
            else if ((Player.transform.localPosition.x > (shiftAmount * 0.5f)) && (Player.transform.localPosition.x <= shiftAmount))
                currentPath = new Vector3(0, Player.transform.localPosition.y, Player.transform.localPosition.z);

            Debug.Log("swipe direction: " + direction);
        }

        // gets swipe right
        if (direction == TKSwipeDirection.Right)
        {
            // This mirrors the left case: from the centre to +shiftAmount, and from the left lane
            // back to 0.
            if ((Player.transform.localPosition.x > -shiftAmount * 0.5f) && (Player.transform.localPosition.x < (shiftAmount * 0.5f)))
                currentPath = new Vector3(shiftAmount, Player.transform.localPosition.y, Player.transform.localPosition.z);
            else if ((Player.transform.localPosition.x >= -shiftAmount) && (Player.transform.localPosition.x < -(shiftAmount * 0.5f)))
                currentPath = new Vector3(0, Player.transform.localPosition.y, Player.transform.localPosition.z);

            Debug.Log("swipe direction: " + direction);
        }
        // gets swipe up
        if (direction == TKSwipeDirection.Up)
        {
            // This only raises the flag; RigidbodyJump jumps only if its ground ray hits.
            applyJump = true;
            Debug.Log("swipe direction: " + direction);
        }

        // gets swipe down
        if (direction == TKSwipeDirection.Down)
        {
            applySlide = true;
            Debug.Log("swipe direction: " + direction);
        }
    }

    void detectedKey()
    {
        // gets key left
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            if ((Player.transform.localPosition.x > -shiftAmount * 0.5f) && (Player.transform.localPosition.x < (shiftAmount * 0.5f)))
                currentPath = new Vector3(-shiftAmount, Player.transform.localPosition.y, Player.transform.localPosition.z);
            else if ((Player.transform.localPosition.x > (shiftAmount * 0.5f)) && (Player.transform.localPosition.x <= shiftAmount))
                currentPath = new Vector3(0, Player.transform.localPosition.y, Player.transform.localPosition.z);

            Debug.Log("Left Key Pressed");
        }

        // gets key right
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            if ((Player.transform.localPosition.x > -shiftAmount * 0.5f) && (Player.transform.localPosition.x < (shiftAmount * 0.5f)))
                currentPath = new Vector3(shiftAmount, Player.transform.localPosition.y, Player.transform.localPosition.z);
            else if ((Player.transform.localPosition.x >= -shiftAmount) && (Player.transform.localPosition.x < -(shiftAmount * 0.5f)))
                currentPath = new Vector3(0, Player.transform.localPosition.y, Player.transform.localPosition.z);
            Debug.Log("Right Key Pressed");
        }
        // gets key up
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            applyJump = true;
            Debug.Log("Up Key Pressed");
        }

        // gets key down
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            applySlide = true;
            Debug.Log("Down Key Pressed");
        }
    }
}
