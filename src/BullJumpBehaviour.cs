/*
 * Marks the bull as airborne once per entry into the jump state, when normalized time reaches
 * 22/29 (about 0.76). Clearing grounded is what lets BullScript's FixedUpdate start driving the
 * parabolic jump velocity.
 */
using UnityEngine;

public class BullJumpBehaviour : StateMachineBehaviour {
    private BullScript script;
    private bool hasCalled;


    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if(script == null) {
            script = animator.gameObject.GetComponent<BullScript>();
        }
        hasCalled = false;
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if(script == null) {
            script = animator.gameObject.GetComponent<BullScript>();
        }
        if(!hasCalled && script != null && stateInfo.normalizedTime >= (22f / 29f)) {
            hasCalled = true;
            script.SetGrounded(false);
        }
    }
}
