/// <summary>
/// Music actions: switch track, switch after a delay, or revert to the previous one.
/// </summary>
public enum EventMusicEffect { changeMusic, changeMusicDelay, backToPrev }
