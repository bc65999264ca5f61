/*
 * Runs the game-over menu. Reload resets and loads save slot 1, and Restart resets and restarts
 * the play timer. Both then rebuild the saved start room through Resurect.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameOverScript : MenuBehaviour {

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

    public void Quit() {
        Application.Quit();
    }

    /// <summary>
    /// Removes the game-over layout and zeroes the door delta so the player spawns exactly at the
    /// entry point. It then switches to the start room through the zone manager, or else with a
    /// single-mode scene load.
    /// </summary>
    private void Resurect() {
        Destroy(GameObject.FindGameObjectWithTag("GameOverLayout"));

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

        // Cache la scène précédente et affiche la prochaine
        if (script != null && script.zoneManager != null) {
            script.zoneManager.ChangeScene(room);
        } else {
            Destroy(GameObject.FindGameObjectWithTag("RoomRoot"));
            SceneManager.LoadSceneAsync(room);
        }
    }

}
