/*
 * Runs the pause menu. Resume unpauses through the player's PlayerScript. Reload and Restart reset
 * the save and rebuild the start room in Resurect, which also marks the current player destroyed
 * so AutoSpawnScript spawns a new one. The help buttons swap the two layouts and move the
 * selection.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class PauseScript : MenuBehaviour {

    private GameObject pauseLayout;
    private GameObject helpLayout;

    void Awake() {
        pauseLayout = GameObject.FindWithTag("PauseLayout");
        helpLayout = GameObject.FindWithTag("HelpLayout");
        // Both layouts are found before help is hidden, because FindWithTag does not return
        // inactive objects.
        helpLayout.SetActive(false);
    }

    public void Resume() {
        GameObject obj = GameObject.FindWithTag("Player");
        if (obj != null) {
            PlayerScript script = obj.GetComponent<PlayerScript>();
            script.Resume();
        }
    }

    public void Reload() {
        SaveData.Reset();
        SaveData.Load(1);

        Resurect();
    }

    public void Restart() {
        SaveData.Reset();

        SaveData.startTime = Time.time;

        Resurect();
    }

    public void ShowHelp() {
        pauseLayout.SetActive(false);
        helpLayout.SetActive(true);
        // Find by name only sees active objects, so the layouts are swapped before looking up the
        // button.
        EventSystem.current.SetSelectedGameObject(GameObject.Find("Back"));
    }

    public void HideHelp() {
        helpLayout.SetActive(false);
        pauseLayout.SetActive(true);
        EventSystem.current.SetSelectedGameObject(GameObject.Find("Help"));
    }

    public void Quit() {
        Application.Quit();
    }

    private void Resurect() {
        // Met à jour
        SharedData script = SharedData.GetInstance();
        string room = SaveData.getInstance().startRoom;
        if (script != null) {
            script.SetDeltaPosition(0.0f, false);
            script.SetSceneName(null);
            script.SetSceneName(room);

            // Enlève le black overlay
            script.mapCamera.enabled = false;

            // Réaffiche le black overlay
            SharedData.ShowBlackScreen();

            // Reset the map camera
            SharedData.ResetMap();
        }

        GameObject player = GameObject.FindWithTag("Player");
        if (player != null) {
            PlayerScript playerScript = player.GetComponent<PlayerScript>();
            // The destroyed flag makes AutoSpawnScript instantiate a fresh player instead of
            // reusing this one.
            playerScript.destroyed = true;
            playerScript.Resume();
        }

        // Cache la scène précédente et affiche la prochaine
        if (script != null && script.zoneManager != null) {
            script.zoneManager.ChangeScene(room);
        } else {
            Destroy(GameObject.FindGameObjectWithTag("RoomRoot"));
            SceneManager.LoadSceneAsync(room);
        }
    }

}
