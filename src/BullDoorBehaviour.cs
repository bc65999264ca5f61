/*
 * Plays animationSound while its animator state runs, starting it on entry and stopping it on
 * exit. On entry it also records the demoBullDoorOpen trigger in SaveData for the animator's
 * scene.
 */
using UnityEngine;

public class BullDoorBehaviour : StateMachineBehaviour
{
	public AudioClip animationSound;
	private AudioSource audioSource;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		SaveData.setTrigger(GameEvent.demoBullDoorOpen, true, animator.gameObject.scene);
		// The AudioSource is looked up once, then cached for both callbacks.
		if (audioSource == null)
		{
			audioSource = animator.gameObject.GetComponent<AudioSource>();
		}
		AudioManager.StartSound(audioSource, animationSound);
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (audioSource == null)
		{
			audioSource = animator.gameObject.GetComponent<AudioSource>();
		}
		AudioManager.StopSound(audioSource, animationSound);
	}
}
