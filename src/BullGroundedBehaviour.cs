/*
 * Plays a landing sound on the object's cached AudioSource when its state starts. On exit, it
 * marks BullScript grounded, which lets the bull's FixedUpdate resume its ground actions.
 */
using UnityEngine;

public class BullGroundedBehaviour : StateMachineBehaviour {
    public AudioClip landingSound;
    private BullScript script;
    private AudioSource audioSource;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if(audioSource == null) {
            audioSource = animator.gameObject.GetComponent<AudioSource>();
        }
        AudioManager.PlaySound(audioSource, landingSound, 1);
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if(script == null) {
            script = animator.gameObject.GetComponent<BullScript>();
        }
        if(script != null) {
            script.SetGrounded(true);
        }
    }
}
