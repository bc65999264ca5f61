using UnityEngine;

/// <summary>
/// Base of the objects that go back to their initial state when their room is shown again.
/// </summary>
public abstract class ResettableBehaviour : MonoBehaviour
{
    public abstract void OnReset();
}
