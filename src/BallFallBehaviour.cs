/*
 * Animator state callback: when its state exits, it destroys the enclosing BallScript object if
 * one is found.
 */
using UnityEngine;

public class BallFallBehaviour : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        BallScript script = animator.gameObject.GetComponentInParent<BallScript>();
        if (script != null)
        {
            Destroy(script.gameObject);
        }
    }
}
