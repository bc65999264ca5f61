/*
 * Entering this animator state raises chute, which BlockScript polls to start falling; leaving it
 * raises detruit if brise is set.
 */
using UnityEngine;

public class FallBlockBehaviour : StateMachineBehaviour
{
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetBool("chute", true);
	}
	
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	    if(animator.GetBool("brise"))
			{
				animator.SetBool("detruit", true);
			}
	}
}	
