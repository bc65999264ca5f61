using UnityEngine;

public class CameraScript : MonoBehaviour {

    /// <summary>
    /// Only the first CameraScript that owns a Camera survives scene loads; room-level
    /// CameraScripts without a Camera never register.
    /// </summary>
    private static CameraScript instance;

    // Le joueur à suivre
    [HideInInspector]
    public GameObject player;

    // La position de la salle
    [HideInInspector]
    public Vector3 mapPosition = new Vector3(0, 0);

    // La taille de la salle
    [SerializeField]
    [Tooltip("La taille de la salle")]
    public Vector2 mapSize = new Vector2(20, 20);

    // La marge de décalage de la caméra par rapport à la taille de la salle
    [SerializeField]
    [Tooltip("La marge de décalage de la caméra par rapport à la taille de la salle")]
    public Vector2 offset = new Vector2(0, 0);

    // Indique si la caméra ne peut sortir de la salle
    [SerializeField]
    [Tooltip("Indique si la caméra ne peut sortir de la salle")]
    public bool linkedToMap;

    // Camera
    private Camera cam;

    // Décalage de la caméra par rapport à la taille de la salle
    private Vector3 offsetValue;

    private float vertExtent;
    private float horzExtent;

    // Limites min/max de la vue de la caméra
    private float minX;
    private float maxX;
    private float minY;
    private float maxY;

    private void Awake() {
        cam = GetComponent<Camera>();
        if (cam != null) {
            if (instance == null) {
                // Detached from any parent so DontDestroyOnLoad applies to it as a root object.
                transform.parent = null;
                DontDestroyOnLoad(gameObject);
                instance = this;
            } else if (instance != this) {
                Destroy(gameObject);
            }
        }
    }

    // Called before first Update
    void Start() {
        UpdateArea();
    }

    // Update is called once per frame
    void Update() {
        if (Input.GetKeyDown(KeyCode.P)) {
        }
    }

    // Called after all Update functions have been called (used to make modifications based on what happens in the Update functions)
    void LateUpdate() {
        if (player != null) {
            // offsetValue only keeps the camera's own z, so x and y follow the player exactly
            // before clamping.
            Vector3 position = player.transform.position + offsetValue;

            // Verifie la taille max des decalages par rapport a la taille de la salle
            if (position.x < minX) {
                position.x = minX;
            } else if (position.x > maxX) {
                position.x = maxX;
            }

            if (position.y < minY) {
                position.y = minY;
            } else if (position.y > maxY) {
                position.y = maxY;
            }

            // Décalage de la caméra par rapport au joueur en fonction des limites de la salle
            transform.position = position;

            // Actualise la position sur la carte
            if (linkedToMap) {
                SharedData.SetMapPosition(position);
                RoomMapScript roomMap = SharedData.GetCurrentRoomMapScript();
                if (roomMap != null) {
                    // Converted to room-local coordinates because map tiles are keyed relative to
                    // the room origin.
                    Vector3 roomPosition = transform.position - mapPosition;

                    // The rectangle passed is the full visible area: camera centre minus half
                    // extents, size twice the extents.
                    roomMap.RemoveTiles(new Vector3(roomPosition.x - horzExtent, roomPosition.y - vertExtent, 0), new Vector3(horzExtent * 2, vertExtent * 2, 0));
                }
            }
        }
    }

    // Update camera bounds
    public void UpdateArea() {
        if (cam != null) {
            vertExtent = cam.orthographicSize;
            // Half width comes from the aspect ratio, e.g. size 5 on 1920x1080 gives 5*1920/1080 =
            // 8.89.
            horzExtent = vertExtent * Screen.width / Screen.height;

            // offset de la caméra par rapport au joueur
            offsetValue = new Vector3(0, 0, transform.position.z);

            // Calcul les limites de la salle
            minX = horzExtent - offset.x + mapPosition.x;
            // Limits keep the view edge inside the room enlarged by offset; e.g. mapSize.x 20,
            // offset 0, horzExtent 8.89 gives minX 8.89 and maxX 11.11 relative to mapPosition.
            maxX = mapSize.x + offset.x - horzExtent + mapPosition.x;
            minY = vertExtent - offset.y + mapPosition.y;
            maxY = mapSize.y + offset.y - vertExtent + mapPosition.y;
        }
    }

    // Switch the visibility of debug area
    public void SwitchDebugVisible() {
        if (cam != null) {
            int debugMask = LayerMask.GetMask("Debug");
            if ((cam.cullingMask & debugMask) == 0) {
                cam.cullingMask |= debugMask;
            } else {
                cam.cullingMask &= ~debugMask;
            }
        }
    }

    // Switch the visibility of release area
    public void SwitchReleaseVisible() {
        if (cam != null) {
            int releaseMask = LayerMask.GetMask("Release");
            if ((cam.cullingMask & releaseMask) == 0) {
                cam.cullingMask |= releaseMask;
            } else {
                cam.cullingMask &= ~releaseMask;
            }
        }
    }

    public void SetEnnemyVisible(bool isVisible) {
        if (cam != null) {
            if (isVisible) {
                cam.cullingMask |= LayerMask.GetMask("Enemy");
            } else {
                cam.cullingMask &= ~LayerMask.GetMask("Enemy");
            }
        }
    }

}
