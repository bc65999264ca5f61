/*
 * Acts as a door trigger. When the player enters, it records how far from the door's centre the
 * player crossed and stores the destination room in the save data and SharedData. It then shows
 * the black screen and switches rooms through the zone manager, or without one destroys the
 * current room root and loads the scene additively.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeSceneScript : MonoBehaviour {

    // Nom de la scène à charger
    [SerializeField]
    [Tooltip("Nom de la prochaine scène")]
    public string sceneName;

    void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.CompareTag("Player")) {
            // Shared data
            GameObject sharedData = GameObject.Find("SharedData");
            SharedData script = null;
            if (sharedData != null) {
                script = sharedData.GetComponent<SharedData>();
            }

            // Collider
            Collider2D collider = gameObject.GetComponent<Collider2D>();
            if (collider != null && script != null) {
                // The delta is measured along the collider's longer side: a door 4 wide and 1 tall
                // gives player x minus centre x, flagged horizontal.
                if (collider.bounds.size.x > collider.bounds.size.y) {
                    script.SetDeltaPosition(other.gameObject.transform.position.x - collider.bounds.center.x, true);
                } else {
                    script.SetDeltaPosition(other.gameObject.transform.position.y - collider.bounds.center.y, false);
                }
            }

            // Utilise l'objet comme nom de scène par défaut
            if (sceneName == null || sceneName.Length == 0) {
                // An empty name falls back to this object's name, and the field keeps that value
                // for later entries.
                sceneName = gameObject.name;
            }
            SaveData.getInstance().startRoom = sceneName;
            if (script != null) {
                script.SetSceneName(sceneName);

                // Disable mask
                script.mapCamera.enabled = false;

                // Show black screen
                SharedData.ShowBlackScreen();
            }

            // Cache la scène précédente et affiche la prochaine
            if (script == null || script.zoneManager == null) {
                Destroy(GameObject.FindGameObjectWithTag("RoomRoot"));
                SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            } else {
                script.zoneManager.ChangeScene(sceneName);
            }
        }
    }

}
