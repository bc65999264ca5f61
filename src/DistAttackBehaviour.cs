using UnityEngine;

public class DistAttackBehaviour : StateMachineBehaviour
{
    /// <summary>
    /// Resets the attack type to -1 when the state starts, as the comment below requires.
    /// </summary>
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // distAttType doit être à -1 pour pouvoir reactiver provokeHorizontalShotDetection du boss
        animator.SetInteger("distAttType", -1);
    }
}
