using UnityEngine;

public class EventAnimation : MonoBehaviour
{
    [Tooltip("Evénement associé")]
    public GameEvent gameEvent;
    [Tooltip("Nom du paramètre d'animation")]
    public string animParam;
    [Tooltip("Indique si le paramètre doit être mis à vrai ou faux")]
    public bool enable;

    public bool directOnStart;

    private Animator animator;

    /// <summary>
    /// The animator is fetched here, and TriggerEvent uses it as stored (none before the first
    /// enable: the event is then skipped, and taken here from the save when the object is shown).
    /// </summary>
    void OnEnable()
    {
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
        if (SaveData.isTriggered(gameEvent) && animator != null)
        {
            if (directOnStart)
            {
                // The trigger is set before the bool, so both are applied together when restoring
                // a saved event.
                animator.SetTrigger("direct");
            }
            animator.SetBool(animParam, enable);
        }
    }

    public void TriggerEvent(GameEvent gameEvent)
    {
        if (gameEvent == this.gameEvent && animator != null)
        {
            animator.SetBool(animParam, enable);
        }
    }
}
