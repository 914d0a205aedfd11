/*
 * Requests a punch animation whenever a collider leaves this trigger, and keeps the request set
 * until the animator reaches the hit state.
 */
using UnityEngine;
using UnityEngine.UI;

public class Punch : MonoBehaviour
{
    private Animator anim;
    private int hitState;
    private int doPunchBool;

    void Awake()
    {
        anim = GetComponent<Animator>();
        // This is a full-path hash, compared in Update against the hash of the current state on
        // layer 0.
        hitState = Animator.StringToHash("Base Layer.Hit");
        doPunchBool = Animator.StringToHash("DoPunch");
    }

    void OnTriggerExit(Collider other)
    {
        anim.SetBool(doPunchBool, true);
    }

    void Update()
    {
        if(anim.GetCurrentAnimatorStateInfo(0).nameHash == hitState)
        {
            anim.SetBool(doPunchBool, false);
        }
    }
}
