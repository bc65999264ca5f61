using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ZoneManagerScript : MonoBehaviour {

    // Nom des scènes de la zone
    [SerializeField]
    [Tooltip("Nom des scènes de la zone")]
    public List<string> scenesName = new List<string>();
    public Dictionary<string, Scene> scenes = new Dictionary<string, Scene>();

    // Nom de la scène active
    [SerializeField]
    [Tooltip("Nom de la scène active")]
    public string activeSceneName;

    private bool loaded;
    private GameObject loadingImage;
    private GameObject loadingCamera;

    private LifeBarScript bar;

    // Chargement
    void Awake() {
        loadingImage = GameObject.Find("Image");
        loadingCamera = GameObject.Find("Camera");

        if (loadingImage != null) {
            bar = loadingImage.GetComponentInChildren<LifeBarScript>();
            bar.UpdateSize(0.0f);
        }
    }

    // Charge les scènes quand la précédentes est chargée en entier
    void Start() {
        // Sauvegarde le gestionnare de zone dans le share data
        GameObject sharedData = GameObject.Find("SharedData");
        if (sharedData == null) {
            sharedData = new GameObject("SharedData");
            sharedData.AddComponent<SharedData>();
        }
        SharedData script = sharedData.GetComponent<SharedData>();
        script.zoneManager = this;

        SaveData saveData = SaveData.getInstance();
        // A saved start room is used only when it belongs to this zone; otherwise the inspector
        // value stays.
        if(scenesName.Contains(saveData.startRoom)) {
            activeSceneName = saveData.startRoom;
        }

        // Charge les scènes
        SceneManager.sceneLoaded += OnSceneLoaded;
        foreach (string scene in scenesName) {
            // All zone scenes load additively at once; each reports back through AddScene when
            // loaded.
            SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive);
        }
    }

    // Le moteur signale chaque scène chargée
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
        AddScene(scene);
    }

    void OnDestroy() {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    // Ajoute une zone à la liste
    public void AddScene(Scene scene) {
        // Only known scenes are counted, and a scene name already added would throw on Add.
        if (scenes.Count < scenesName.Count && scenesName.Contains(scene.name)) {
            scenes.Add(scene.name, scene);

            // Cache la scène
            GameObject[] allObjs = scene.GetRootGameObjects();
            foreach (GameObject obj in allObjs) {
                obj.SetActive(false);
            }

            // Met à jour le chargement
            if (bar != null) {
                // Progress is scenes loaded over expected; e.g. 3 of 12 gives 0.25.
                bar.UpdateSize((float)scenes.Count / scenesName.Count);
            }

            // Si toutes les scènes sont chargées
            if (scenes.Count == scenesName.Count) {
                loaded = true;
                // Play time starts when the zone is fully loaded, not when loading begins.
                SaveData.startTime = Time.time;

                // Affiche la scène actuelle
                Scene act;
                if (scenes.TryGetValue(activeSceneName, out act)) {
                    allObjs = act.GetRootGameObjects();
                    foreach (GameObject obj in allObjs) {
                        obj.SetActive(true);
                    }
                }

                // Actualise les scenes
                SharedData script = SharedData.GetInstance();
                script.SetSceneName(activeSceneName);

                // Cache l'image de chargement
                HideLoadingScreen();

                // Active la camera du masque
                script.mapCamera.enabled = true;

                // Montre la minimap
                SharedData.ShowRoomMap(activeSceneName);
            }
        }
    }

    // Change de scène
    public void ChangeScene(string sceneName) {
        Scene act;
        // Cache la scène actuelle
        if (scenes.TryGetValue(activeSceneName, out act)) {
            GameObject[] allObjs = act.GetRootGameObjects();
            foreach (GameObject obj in allObjs) {
                obj.SetActive(false);
            }

            // Affiche la scène suivante
            if (scenes.TryGetValue(sceneName, out act)) {
                allObjs = act.GetRootGameObjects();
                foreach (GameObject obj in allObjs) {
                    obj.SetActive(true);
                    // Pour les scènes déjà visitées, on ne peut pas rajouter le tag resetable, il faut donc actualiser à la main
                    ResettableObjectScript[] resets = obj.GetComponentsInChildren<ResettableObjectScript>(true);
                    foreach (ResettableObjectScript reset in resets) {
                        // Resettable objects disabled during an earlier visit are switched back on
                        // each time the room is re-entered.
                        if (!reset.gameObject.activeSelf) {
                            reset.gameObject.SetActive(true);
                        }
                    }
                }
            }

            activeSceneName = sceneName;
        }

        // Enlève le black overlay
        SharedData script = SharedData.GetInstance();
        // Hiding the black screen here closes the transition started by ShowBlackScreen in the
        // caller.
        script.blackScreenCamera.enabled = false;

        // Active la camera du masque
        script.mapCamera.enabled = true;

        // Montre la minimap
        SharedData.ShowRoomMap(activeSceneName);
    }

    // Affiche l'image de chargement
    public void ShowLoadingScreen() {
        if (loadingImage != null && loadingCamera != null) {
            loadingImage.SetActive(true);
            loadingCamera.SetActive(true);
            // bar is only assigned when the loading image was found, matching this null check.
            bar.UpdateSize(0.0f);
        }
    }

    // Cache l'image de chargement
    public void HideLoadingScreen() {
        if (loadingImage != null && loadingCamera != null) {
            loadingImage.SetActive(false);
            loadingCamera.SetActive(false);
        }
    }

    // Indique si le chargement est terminé
    public bool IsLoaded() {
        return loaded;
    }

}
