/*
 * Freezes player movement for the length of an animator state: on entry canMove is cleared only if
 * the player is grounded, and on exit it is set back to true.
 */
using UnityEngine;

public class MoveBlockBehaviour : StateMachineBehaviour
{
	private PlayerScript script;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (script == null)
        {
            script = animator.gameObject.GetComponent<PlayerScript>();
        }
        // An entry while airborne leaves canMove untouched, so this state does not stop movement
        // in mid-air.
        if (script != null && script.IsGrounded())
        {
            script.canMove = false ;
        }

    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (script == null)
        {
            script = animator.gameObject.GetComponent<PlayerScript>();
        }
        if (script != null)
        {
            script.canMove = true;
        }
    }

}
