/*
 * Destroys its object as soon as this component or its object is disabled.
 */
using UnityEngine;

public class KillOnDisableScript : MonoBehaviour
{
    void OnDisable()
    {
        Destroy(gameObject);
    }
}
