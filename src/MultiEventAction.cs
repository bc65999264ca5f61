/*
 * Shows or hides its own object once every listed saved event is triggered, and an empty list
 * counts as triggered. TriggerEvent ignores the event it is given and rechecks the whole list, so
 * any call can apply the effect once the set is complete.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiEventAction : MonoBehaviour
{
    [Tooltip("Evénements associés")]
    public List<GameEvent> gameEvents;
    [Tooltip("Effet de l'événement")]
    public EventEffect effect;
    [Tooltip("Indique si l'objet est désactivé par défaut")]
    public bool defaultDesactivate = false;

    void OnEnable()
    {
        if (IsTriggered())
        {
            Debug.Log("is multi triggered");
            if (effect != EventEffect.none)
            {
                // TriggerEvent ignores this argument, so the call reapplies the effect from the
                // saved state alone.
                TriggerEvent(GameEvent.demoStartBoss2);
            }
        }
        else if (defaultDesactivate)
        {
            gameObject.SetActive(false);
        }

    }

    public void TriggerEvent(GameEvent gameEvent)
    {
        if (IsTriggered())
        {
            switch (effect)
            {
                // activation/place egal a affichage sprite pour les triggers
                case EventEffect.enableGameObject:
                    if (!gameObject.activeSelf)
                    {
                        gameObject.SetActive(true);
                    }
                    break;
                case EventEffect.disableGameObject:
                    if (gameObject.activeSelf)
                    {
                        gameObject.SetActive(false);
                    }
                    break;
            }
        }
    }

    private bool IsTriggered()
    {
        // Starts as true and stops at the first event not yet triggered.
        bool triggered = true;
        foreach (GameEvent gameEvent in gameEvents)
        {
            if (!SaveData.isTriggered(gameEvent))
            {
                triggered = false;
                break;
            }
        }
        return triggered;
    }
}
