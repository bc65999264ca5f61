using UnityEngine;

/// <summary>
/// Animation state hook that makes the spawner drop its ball when the spawn state is left.
/// </summary>
public class BallSpawningBehaviour : StateMachineBehaviour
{
    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        var script = animator.gameObject.GetComponentInParent<BallSpawnerScript>();
        if (script != null)
        {
            script.Spawn();
        }
    }
}
