/*
 * Runs the win screen. Two buttons open web pages, and Continue removes the screen, lifts the
 * pause, restores time scale and brings back the previous music.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class WinScript : MenuBehaviour {

    public void Facebook() {
        Application.OpenURL("https://www.facebook.com/ixsarexstudio/");
    }

    public void Ixsarex() {
        Application.OpenURL("http://www.ixsarex.fr/");
    }

    public void Continue() {
        Destroy(gameObject);
        PlayerScript.SetGeneralPause(false);
        Time.timeScale = 1.0f;
        AudioManager.BackToPrevMusic(true, true);
    }

}
