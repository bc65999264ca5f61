/*
 * Plays the walk sound twice per loop of an animator state, at 1/12 and 7/12 of each cycle.
 * Counters reset on entering the state, so each mark fires once per cycle.
 */
using UnityEngine;

public class PlayerWalkBehaviour : StateMachineBehaviour
{
    public AudioClip walkSound;
    private AudioSource audioSource;

    private int cycleCount = 0;
    private bool hasCalled1 = false;
    private bool hasCalled2 = false;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (audioSource == null)
        {
            audioSource = animator.gameObject.GetComponent<AudioSource>();
        }
        cycleCount = 0;
        hasCalled1 = false;
        hasCalled2 = false;
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Example: normalizedTime 2.6 with cycleCount 2 gives 0.6, past 7/12 (about 0.583), so the
        // second step plays.
        var cycleTime = stateInfo.normalizedTime - cycleCount;
        if (cycleTime >= 1)
        {
            cycleCount += 1;
            cycleTime -= 1;
            hasCalled1 = false;
            hasCalled2 = false;
        }
        if (cycleTime >= 7f/12f)
        {
            if (!hasCalled2)
            {
                hasCalled2 = true;
                if (audioSource == null)
                {
                    audioSource = animator.gameObject.GetComponent<AudioSource>();
                }
                AudioManager.PlaySound(audioSource, walkSound, 0.3f);
            }
        }
        else if (cycleTime >= 1f/12f && !hasCalled1)
        {
            hasCalled1 = true;
            if (audioSource == null)
            {
                audioSource = animator.gameObject.GetComponent<AudioSource>();
            }
            AudioManager.PlaySound(audioSource, walkSound, 0.3f);
        }
    }
}
