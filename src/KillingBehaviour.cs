/*
 * Destroys the animated object when any animator state carrying this behaviour is exited.
 */
using UnityEngine;

public class KillingBehaviour : StateMachineBehaviour
{
   override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Destroy(animator.gameObject);
    }
}
