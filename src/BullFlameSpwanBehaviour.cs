/*
 * On entering its animator state, spawns a fireball as a sibling of the animated object, 0.35
 * units below it in local space.
 */
using UnityEngine;

public class BullFlameSpwanBehaviour : StateMachineBehaviour {
    public GameObject fireballPrefab;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        GameObject fireball = Instantiate(fireballPrefab);
        fireball.transform.parent = animator.gameObject.transform.parent;
        fireball.transform.localPosition = (Vector2)animator.gameObject.transform.localPosition + new Vector2(0, -0.35f);
    }
}
