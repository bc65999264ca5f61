/*
 * Keeps menu navigation from losing its selection. The cursor is hidden and locked, and each frame
 * the selected object is remembered. If the selection becomes null, it is restored to the last
 * selection or to the default object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MouseDisableScript : MonoBehaviour {

    // Le premier objet sélectionné
    public GameObject defaultSelectedObj;
    private GameObject selectedObj;
    private MenuBehaviour behaviour;

    // Supprime le curseur
    void Awake() {
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }

    // Récupère le boutton sélectionné au début
    void Start() {
        selectedObj = EventSystem.current.currentSelectedGameObject;
        if (selectedObj == null) {
            selectedObj = defaultSelectedObj;
        }
    }

    // Evite de changer de bouton sélectionné avec la souris
    void Update() {
        if (EventSystem.current.currentSelectedGameObject == null) {
            if (behaviour == null) {
                behaviour = GetComponentInParent<MenuBehaviour>();
                if (behaviour == null) {
                    behaviour = GetComponentInChildren<MenuBehaviour>();
                }
            }
            if (behaviour != null) {
                // Restoring the selection can trigger a select sound, so the menu is told to skip
                // the next PlaySelectedSound call.
                behaviour.DontPlayNextSelectedSound();
            }

            EventSystem.current.SetSelectedGameObject(selectedObj);
        }
        selectedObj = EventSystem.current.currentSelectedGameObject;
        // Covers the case where nothing was selected yet, so a later restore has a target.
        if (selectedObj == null) {
            selectedObj = defaultSelectedObj;
        }
    }

}
