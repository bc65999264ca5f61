/*
 * Runs the title menu. It starts the title music and shows the Continue button only when save slot
 * 1 exists. New game, demo continue and slot loading reset or load save data, then StartGame loads
 * the Zone_Demo scene in single mode.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class MenuScript : MenuBehaviour {

    public GameObject titleMusic;

    void Awake() {
        if (titleMusic != null) {
            AudioManager.ChangeMusic(titleMusic, false, false, false);
        }

        // Désactive le bouton continue s'il n'y a pas de sauvegarde
        GameObject reload = GameObject.Find("Continue");
        if (reload != null) {
            // GameObject.Find only sees active objects, so the button must start active for this
            // check to hide it.
            reload.SetActive(SaveData.IsSaveExist(1));
        }
    }

    public void NewGame() {
        SaveData.Reset();
        StartGame();
    }

    public void ContinueDemo() {
        SaveData.Reset();
        SaveData.Load(1);
        StartGame();
    }

    public void ContinueGame() {
    }

    public void ShowOptions() {
    }

    public void ShowBonus() {
    }

    public void ShowCredits() {
    }

    public void ExitGame() {
        Application.Quit();
    }

    public void LoadSave(int slot) {
        SaveData.Load(slot);
        StartGame();
    }

    private void StartGame() {
        AudioManager.ChangeMusic(null, true, true, true);
        SceneManager.LoadSceneAsync("Zone_Demo");
    }

    public void ShowScreenOptions() {
    }

    public void ShowSoundOptions() {
    }

    public void ShowControlOptions() {
    }

    public void ShowDebugOptions() {
    }

}
