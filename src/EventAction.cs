/*
 * Shows or hides its own object according to one saved game event. On enable, an event already
 * triggered applies the effect at once. An event not yet triggered hides the object if
 * defaultDesactivate is set. TriggerEvent applies the effect later, but only when it is given the
 * matching event.
 */
using UnityEngine;

public class EventAction : MonoBehaviour
{
    [Tooltip("Evénement associé")]
    public GameEvent gameEvent;
    [Tooltip("Effet de l'événement")]
    public EventEffect effect;
    [Tooltip("Indique si l'objet est désactivé par défaut")]
    public bool defaultDesactivate = false;

    void OnEnable()
    {
        if (SaveData.isTriggered(gameEvent))
        {
            Debug.Log("is triggered " +gameEvent);
            if (effect != EventEffect.none)
            {
                TriggerEvent(gameEvent);
            }
        } else if (defaultDesactivate)
        {
            gameObject.SetActive(false);
        }
    }

    public void TriggerEvent(GameEvent gameEvent)
    {
        if (gameEvent == this.gameEvent)
        {
            // Only the two listed effects change anything; none, or any other value, leaves the
            // object as it is.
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
}
