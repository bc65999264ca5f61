/*
 * When given its configured game event, changes the music through AudioManager: at once, after
 * delay seconds, or back to the previous music. It has no OnEnable, so an event already saved as
 * triggered is not replayed when the object appears. An effect outside these three cases does
 * nothing.
 */
using UnityEngine;

public class EventMusic : MonoBehaviour
{
    [Tooltip("Evénement associé")]
    public GameEvent gameEvent;
    [Tooltip("Effet de l'événement")]
    public EventMusicEffect effect;
    [Tooltip("Musique à jouer")]
    public GameObject music;
    [Tooltip("Au bout de combien de seconde jouer la musique si effect = changeMusicDelay")]
    public float delay;

    public void TriggerEvent(GameEvent gameEvent)
    {
        if (gameEvent == this.gameEvent)
        {
            switch (effect)
            {
                case EventMusicEffect.changeMusic:
                    AudioManager.ChangeMusic(music);
                    break;
                case EventMusicEffect.changeMusicDelay:
                    AudioManager.ChangeMusic(music, delay);
                    break;
                case EventMusicEffect.backToPrev:
                    AudioManager.BackToPrevMusic();
                    break;
            }
        }
    }
}
