/// <summary>
/// Named event identifiers, one for each scripted demo moment, such as boss defeats or triggers.
/// </summary>
public enum GameEvent
{
    demoStartBoss2,
    demoDefeatBoss1,
    demoDefeatBoss2,
    demoObtainFireball,
    demoBullDoorOpen,
    demoMapRevealed,
    demoTrigger1,
    demoTrigger2,
    demoTrigger3,
    demoLastSecretFound,
    demoPlaySecretSong,
    demoHerseTrigger
}
