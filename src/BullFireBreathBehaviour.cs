/*
 * Spawns one fire breath per entry into its animator state, timed to a frame of the animation.
 */
using UnityEngine;

public class BullFireBreathBehaviour : StateMachineBehaviour {
    public GameObject fireBreathPrefab;
    private bool hasCalled;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        hasCalled = false;
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // Fires once when the state reaches 19/26 (about 0.73) of its normalized time; hasCalled
        // is reset on each entry.
        if(!hasCalled && stateInfo.normalizedTime >= (19f / 26f)) {
            hasCalled = true;

            GameObject fireBreath = Instantiate(fireBreathPrefab);
            fireBreath.transform.parent = animator.gameObject.transform.parent;
            // Spawned as a sibling of the bull, 3.8 units left and 1 unit down in local space.
            fireBreath.transform.localPosition = (Vector2)animator.gameObject.transform.localPosition + new Vector2(-3.8f, -1);
        }
    }
}
