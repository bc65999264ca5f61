using UnityEngine;

/// <summary>
/// An attack pattern run by the PatternManager of the same object: it waits callCooldown, drawn
/// between callFrequency and callFrequency + callDelta, then Fire starts it and isActive stays
/// true until it ends.
/// </summary>
public abstract class PatternBehaviour : MonoBehaviour
{
    [HideInInspector]
    public bool isActive;
    [Tooltip("Temps minimal entre deux appels du pattern, en seconde")]
    public float callFrequency;
    [Tooltip("Temps aléatoire ajouté entre deux appels, en seconde")]
    public float callDelta;
    [HideInInspector]
    public float callCooldown;

    public abstract void Fire();
}
