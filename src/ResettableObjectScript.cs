using UnityEngine;

/// <summary>
/// Resets the ResettableBehaviours of its object and children each time it is enabled again
/// (ZoneManagerScript re-enables it when the room is shown), after putting the object back where it
/// was placed (a fallen block). The first enable is the spawn itself.
/// </summary>
public class ResettableObjectScript : MonoBehaviour
{
    private bool enabledOnce;
    private Vector3 startPosition;

    void OnEnable()
    {
        if (enabledOnce)
        {
            transform.localPosition = startPosition;
            foreach (ResettableBehaviour resettable in GetComponentsInChildren<ResettableBehaviour>(true))
            {
                resettable.OnReset();
            }
        }
        else
        {
            startPosition = transform.localPosition;
        }
        enabledOnce = true;
    }
}
