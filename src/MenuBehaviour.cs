using UnityEngine;
using UnityEngine.EventSystems;

public class MenuBehaviour : MonoBehaviour {

    // Son de sélection d'un bouton
    public AudioClip selectSound;
    private AudioSource audioSource;

    // Permet d'oublier une mise à jour du son
    private bool playNextSelectedSound;

    // Evite de jouer à l'infini les sons (devenus inutiles avec le grid layout)
    public void PlaySelectedSound() {
        // Skipping one sound lets focus changes made from code stay silent; the flag re-arms after
        // a single skipped call.
        if (playNextSelectedSound) {
            if (audioSource == null) {
                audioSource = GetComponent<AudioSource>();
            }
            AudioManager.PlaySound(audioSource, selectSound, 1.0f);
        } else {
            playNextSelectedSound = true;
        }
    }

    // Permet d'ignorer les appels de sélection de bouton pour éviter de jouer des sons intempestifs
    public void DontPlayNextSelectedSound() {
        playNextSelectedSound = false;
    }

}
