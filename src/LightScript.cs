/*
 * Base light whose colour constants are what LightEffectScript switches on. Each enabled light
 * adds itself once to the SharedData list and is removed when disabled, so only active lights are
 * tested. The base test returns false; subclasses override it.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightScript : MonoBehaviour
{
    public const int YELLOW = 1;
    public const int BLUE = 2;
    public const int RED = 3;

    [Tooltip("Couleur de la lumière")]
    [Range(0, RED)]
    public int color;

    public virtual bool IsTargetInLight(Transform target)
    {
        return false;
    }

    void OnEnable()
    {
        SharedData data = SharedData.GetInstance();
        if (data != null && ! data.lights.Contains(this))
        {
            data.lights.Add(this);
        }
    }

    void OnDisable()
    {
        SharedData data = SharedData.GetInstance();
        if (data != null)
        {
            data.lights.Remove(this);
        }
    }
}
