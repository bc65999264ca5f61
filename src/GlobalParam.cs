/*
 * Holds debug flags in one shared instance that is created on first request; the private
 * constructor leaves getInstance as the only way to obtain it.
 */
using UnityEngine;

public class GlobalParam
{
    private static GlobalParam instance;

    public bool debugMode;
    public bool debugWalls;
    public bool debugObjects;

    private GlobalParam()
    {
    }

    public static GlobalParam getInstance()
    {
        if (instance == null)
        {
            instance = new GlobalParam();
        }
        return instance;
    }
}
