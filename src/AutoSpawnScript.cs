/*
 * When the room is enabled, finds or creates the shared data object, main camera, player and life
 * bar, then places the player and camera at the room's entry point. Nothing happens while a zone
 * manager exists and has not finished loading. The zone manager activates the room's root objects
 * once every scene is loaded, and that activation calls OnEnable again. The spawn position comes
 * from an EntryPoint matched by the scene name stored in SharedData, or from this script's
 * defaults. The door delta recorded by ChangeSceneScript is then added to it, and the main camera
 * copies the room bounds from a CameraScript on this object before the black screen is turned off.
 */
using UnityEngine;

public class AutoSpawnScript : MonoBehaviour {

    // Position du joueur par défaut
    [SerializeField]
    [Tooltip("Position du joueur par défaut")]
    public Vector2 defaultPlayerPosition;

    // Position de la caméra par défaut
    [SerializeField]
    [Tooltip("Position de la caméra par défaut")]
    public Vector2 defaultCameraPosition;

    // Musique de la salle
    public GameObject roomMusic;

    // Place le joueur et la caméra à l'activation de la salle
    void OnEnable() {
        // Shared data
        GameObject sharedData = GameObject.Find("SharedData");
        // SharedData is created on the fly when the room runs without it, so the script used below
        // cannot be null.
        if (sharedData == null) {
            sharedData = new GameObject("SharedData");
            sharedData.AddComponent<SharedData>();
        }
        SharedData script = sharedData.GetComponent<SharedData>();

        // Attend la fin du chargement de la zone
        if (script.zoneManager == null || script.zoneManager.IsLoaded()) {
            // Caméra principale
            GameObject mainCamera = GameObject.FindWithTag("MainCamera");
            if (mainCamera == null) {
                mainCamera = Instantiate((GameObject)Resources.Load("Prefabs/MainCamera", typeof(GameObject)));
            }
            mainCamera.GetComponent<AudioListener>().enabled = true;

            // Joueur
            GameObject player = GameObject.FindWithTag("Player");
            // A player flagged destroyed, as PauseScript does before rebuilding a room, is treated
            // as absent and a fresh prefab is spawned.
            if (player == null || player.GetComponent<PlayerScript>().destroyed) {
                player = Instantiate((GameObject)Resources.Load("Prefabs/Pharaon", typeof(GameObject)));
            }

            // Interface de vie
            GameObject lifeUI = GameObject.FindWithTag("LifeUI");
            if (lifeUI == null) {
                lifeUI = Instantiate((GameObject)Resources.Load("Prefabs/LifeUI2", typeof(GameObject)));
            }
            // Runs after the life bar is found or instantiated, so the health script has a UI to
            // bind to.
            player.GetComponent<PlayerHealthScript>().LinkUI();
            // Parenting to the camera keeps the life bar at a fixed spot on screen; the local
            // position is in camera space.
            lifeUI.transform.parent = mainCamera.transform;
            lifeUI.transform.localPosition = new Vector3(-3.1f, 3.2f, 9f);

            // Musique de la salle
            if (gameObject.scene.name.Equals("Salle2") || gameObject.scene.name.Equals("Salle2_3_1")) {
                // The music call depends on the scene name: two rooms use ChangeMusicAtSameTime,
                // Salle5 passes true as the first flag, and every other room passes false.
                AudioManager.ChangeMusicAtSameTime(roomMusic, true, true);
            } else if (gameObject.scene.name.Equals("Salle5")) {
                AudioManager.ChangeMusic(roomMusic, true, true, true);
            } else {
                AudioManager.ChangeMusic(roomMusic, false, true, true);
            }

            // Point d'entrée dans la salle
            Vector3 playerPosition;
            Vector3 cameraPosition;
            GameObject entry;
            EntryPoint entryPoint = null;
            // Without an object of that name, or without an EntryPoint on it, the script's default
            // positions are used.
            entry = GameObject.Find(script.GetSceneName());
            if (entry != null) {
                entryPoint = entry.GetComponent<EntryPoint>();
            }

            // FindGameObjectWithTag only returns active objects, so with the other rooms hidden
            // this is the current room's root.
            GameObject roomRoot = GameObject.FindGameObjectWithTag("RoomRoot");
            if (entryPoint != null) {
                // Positions are relative to the room root: a root at (100, 0) and an entry at (5,
                // 3) give (105, 3).
                playerPosition = roomRoot.transform.position + (Vector3)entryPoint.playerPosition;
                cameraPosition = roomRoot.transform.position + (Vector3)entryPoint.cameraPosition;
            } else {
                playerPosition = roomRoot.transform.position + (Vector3)defaultPlayerPosition;
                cameraPosition = roomRoot.transform.position + (Vector3)defaultCameraPosition;
            }

            // Place le joueur
            if (playerPosition != Vector3.zero) {
                // A result of exactly zero skips placement. Otherwise the door delta is added
                // along the door's long axis, so a player who crossed a wide door 1.5 right of its
                // centre lands 1.5 right of the entry point.
                if (script.IsHorizontalDelta()) {
                    playerPosition.x += script.GetDeltaPosition();
                } else {
                    playerPosition.y += script.GetDeltaPosition();
                }
                // Only x and y change; the player keeps its own z.
                player.transform.position = new Vector3(playerPosition.x, playerPosition.y, player.transform.position.z);
                Debug.Log("spawn position: " + player.transform.position);
            }

            // Place la caméra
            if (mainCamera != null) {
                CameraScript cameraScript = mainCamera.GetComponent<CameraScript>();
                if (cameraScript != null) {
                    cameraScript.player = player;
                    // The CameraScript on this room object acts only as a bounds template. Its map
                    // size and offset are copied to the main camera, and the room root becomes the
                    // map position.
                    CameraScript roomCamera = GetComponent<CameraScript>();
                    if (roomCamera != null) {
                        roomCamera.player = player;
                        cameraScript.mapPosition = roomRoot.transform.position;
                        cameraScript.mapSize.x = roomCamera.mapSize.x;
                        cameraScript.mapSize.y = roomCamera.mapSize.y;
                        cameraScript.offset.x = roomCamera.offset.x;
                        cameraScript.offset.y = roomCamera.offset.y;
                        // Must run after the copies, because UpdateArea derives the clamp limits
                        // from mapPosition, mapSize and offset.
                        cameraScript.UpdateArea();
                    }
                }

                // The camera gets the same delta as the player, so the two stay aligned after
                // crossing the door.
                if (cameraPosition != Vector3.zero) {
                    if (script.IsHorizontalDelta()) {
                        cameraPosition.x += script.GetDeltaPosition();
                    } else {
                        cameraPosition.y += script.GetDeltaPosition();
                    }
                    mainCamera.transform.position = new Vector3(cameraPosition.x, cameraPosition.y, mainCamera.transform.position.z);
                }
            }

            // L'écran noir d'une porte s'enlève une fois la salle placée
            script.blackScreenCamera.enabled = false;
        }
    }

}
