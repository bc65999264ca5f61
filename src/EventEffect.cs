/// <summary>
/// Effects an event can apply to a game object, or none.
/// </summary>
public enum EventEffect { enableGameObject, disableGameObject, none }
