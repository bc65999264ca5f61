/*
 * Base for components that flip one saved game event within this object's scene. Trigger reads the
 * event's current state and writes the opposite value if the type allows that direction. With
 * enableOnly the event is set once, with disableOnly it can only be cleared, and with
 * enableDisable it toggles on every call.
 */
using UnityEngine;

public class EventTriggerBehaviour : MonoBehaviour
{
    [Tooltip("Evénement à déclencher")]
    public GameEvent gameEvent;
    [Tooltip("Type d'événement")]
    public TriggerType type;

    public void Trigger()
    {
        if (SaveData.isTriggered(gameEvent))
        {
            if (type == TriggerType.enableDisable || type == TriggerType.disableOnly)
            {
                SaveData.setTrigger(gameEvent, false, gameObject.scene);
            }
        } else
        {
            if (type == TriggerType.enableDisable || type == TriggerType.enableOnly)
            {
                SaveData.setTrigger(gameEvent, true, gameObject.scene);
            }
        }
    }
}
