/*
 * When its animator state exits, clears BullScript's attacking flag so the bull can pick its next
 * action; the script lookup is cached.
 */
using UnityEngine;

public class BullAttackEndBehaviour : StateMachineBehaviour {
    private BullScript script;

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if(script == null) {
            script = animator.gameObject.GetComponent<BullScript>();
        }
        if(script != null) {
            script.MarkAsNotAttacking();
        }
    }
}
