using UnityEngine;

/// <summary>
/// Resets the ResettableBehaviours of its object and children each time it is enabled again
/// (ZoneManagerScript re-enables it when the room is shown). The first enable is the spawn itself.
/// </summary>
public class ResettableObjectScript : MonoBehaviour
{
    private bool enabledOnce;

    void OnEnable()
    {
        if (enabledOnce)
        {
            foreach (ResettableBehaviour resettable in GetComponentsInChildren<ResettableBehaviour>(true))
            {
                resettable.OnReset();
            }
        }
        enabledOnce = true;
    }
}
