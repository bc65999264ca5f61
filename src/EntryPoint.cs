using UnityEngine;

/// <summary>
/// Offsets relative to the room root, used when arriving from the scene this object is named after.
/// </summary>
public class EntryPoint : MonoBehaviour {

    // Position du centre du joueur
    [SerializeField]
    [Tooltip("Position du centre du joueur")]
    public Vector2 playerPosition;

    // Position du centre de la caméra
    [SerializeField]
    [Tooltip("Position du centre de la caméra")]
    public Vector2 cameraPosition;

}
