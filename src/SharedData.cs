using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Data shared by the rooms of a zone, on the object named "SharedData": zone manager, cameras,
/// lights, rooms left and shown, door offset and the current room map.
/// </summary>
public class SharedData : MonoBehaviour {

    [HideInInspector]
    public ZoneManagerScript zoneManager;

    // Caméra du masque de la minicarte
    [Tooltip("Caméra du masque de la minicarte")]
    public Camera mapCamera;

    // Caméra de l'écran noir des transitions
    [Tooltip("Caméra de l'écran noir")]
    public Camera blackScreenCamera;

    [HideInInspector]
    public List<LightScript> lights = new List<LightScript>();

    [HideInInspector]
    public List<SpriteRenderer> npcsRenderer = new List<SpriteRenderer>();

    // Salle quittée (les points d'entrée portent son nom) et salle affichée
    private string sceneName;
    private string trueSceneName;

    // Décalage du joueur le long de la porte
    private float deltaPosition;
    private bool horizontalDelta;

    private RoomMapScript currentRoomMap;
    private Vector3 mapCameraStart;

    void Awake() {
        // La salle affichée est d'abord celle de la scène (salle chargée seule)
        trueSceneName = gameObject.scene.name;
        // Créée à la demande, la donnée partagée a aussi ses caméras
        if (mapCamera == null) {
            mapCamera = CreateCamera("MapCamera");
        }
        if (blackScreenCamera == null) {
            blackScreenCamera = CreateCamera("BlackScreenCamera");
        }
        mapCameraStart = mapCamera.transform.position;
    }

    private Camera CreateCamera(string name) {
        GameObject obj = new GameObject(name);
        obj.transform.parent = transform;
        Camera camera = obj.AddComponent<Camera>();
        camera.enabled = false;
        return camera;
    }

    public static SharedData GetInstance() {
        GameObject obj = GameObject.Find("SharedData");
        return obj == null ? null : obj.GetComponent<SharedData>();
    }

    public void SetSceneName(string name) {
        sceneName = trueSceneName;
        trueSceneName = name;
    }

    public string GetSceneName() {
        return sceneName;
    }

    public string GetTrueSceneName() {
        return trueSceneName;
    }

    public void SetDeltaPosition(float delta, bool horizontal) {
        deltaPosition = delta;
        horizontalDelta = horizontal;
    }

    public float GetDeltaPosition() {
        return deltaPosition;
    }

    public bool IsHorizontalDelta() {
        return horizontalDelta;
    }

    public static void ShowBlackScreen() {
        SharedData data = GetInstance();
        if (data != null) {
            data.blackScreenCamera.enabled = true;
        }
    }

    // Remet la caméra de la carte à sa place et oublie la carte de salle courante
    public static void ResetMap() {
        SharedData data = GetInstance();
        if (data != null) {
            data.currentRoomMap = null;
            data.mapCamera.transform.position = data.mapCameraStart;
        }
    }

    // Affiche la carte de la salle (dans la scène de la salle) et en fait la carte courante
    public static void ShowRoomMap(string room) {
        SharedData data = GetInstance();
        if (data != null) {
            data.currentRoomMap = null;
            foreach (GameObject root in SceneManager.GetSceneByName(room).GetRootGameObjects()) {
                foreach (RoomMapScript map in root.GetComponentsInChildren<RoomMapScript>(true)) {
                    if (map.gameObject.name == room) {
                        map.Activate();
                        data.currentRoomMap = map;
                    }
                }
            }
        }
    }

    // La caméra du masque suit la vue
    public static void SetMapPosition(Vector3 position) {
        SharedData data = GetInstance();
        if (data != null) {
            Transform camera = data.mapCamera.transform;
            camera.position = new Vector3(position.x, position.y, camera.position.z);
        }
    }

    public static RoomMapScript GetCurrentRoomMapScript() {
        SharedData data = GetInstance();
        return data == null ? null : data.currentRoomMap;
    }
}
