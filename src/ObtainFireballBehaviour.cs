/*
 * Plays animationSound once when its animator state starts. On exit it disables the object's
 * EventAction, records demoObtainFireball in SaveData for the scene, and clears the animator's
 * fireball bool.
 */
using UnityEngine;

public class ObtainFireballBehaviour : StateMachineBehaviour
{
	public AudioClip animationSound;
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		AudioManager.PlaySound( animator.gameObject.GetComponent<AudioSource>(), animationSound, 1);
	}

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.GetComponent<EventAction>().enabled = false;
		SaveData.setTrigger(GameEvent.demoObtainFireball, true, animator.gameObject.scene);
        animator.SetBool("fireball", false);
    }

}
