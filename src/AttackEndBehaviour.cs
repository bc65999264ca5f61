/*
 * On leaving its animator state, sets canAttack back to true on the same object's PlayerScript, if
 * it has one.
 */
using UnityEngine;

// EndAttack by the animator
public class AttackEndBehaviour : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        var playerScript = animator.gameObject.GetComponent<PlayerScript>();
        if (playerScript != null)
            playerScript.canAttack = true;
    }
}
