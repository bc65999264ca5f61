/*
 * Runs a boss phase whose weak points are this object's children, showing one at a time.
 * FixedUpdate counts a cooldown down, and when it runs out, or when a child is removed (childCount
 * drops below remainCount), Reveal shows another child picked at random. When no children remain,
 * it turns off the electric ball and its pattern components, triggers the parent's death
 * animation, and hands control to an ObjectExplosionScript with itself as listener. OnScriptEnd is
 * that listener callback, which ends the encounter.
 */
using UnityEngine;

public class Boss2Phase2Script : EventTriggerBehaviour, ScriptEndListener {
    [Tooltip("Temps entre deux changement de point faible, en seconde")]
    public float frequency;
    /// <summary>
    /// -1 means no child is currently shown, so Reveal has nothing to hide.
    /// </summary>
    private int selectedIndex;
    private int remainCount;
    private float cooldown;

    private void OnEnable() {
        selectedIndex = -1;
        remainCount = transform.childCount;
        cooldown = frequency;
        Reveal();
    }

    private void FixedUpdate() {
        if(transform.childCount > 0) {
            cooldown -= Time.deltaTime;
            // A removal shifts child indices, so the old index may no longer name the shown child;
            // -1 makes Reveal hide nothing and just show a new point.
            if(remainCount > transform.childCount) {
                selectedIndex = -1;
                remainCount = transform.childCount;
                cooldown = frequency;
                Reveal();
            } else if(cooldown <= 0) {
                remainCount = transform.childCount;
                cooldown = frequency;
                Reveal();
            }
        } else {
            //Desactive la boul electrique
            GameObject electricBall = transform.parent.Find("ElecBall").gameObject;
            electricBall.SetActive(false);
            //Desactive le pattern2 du boss
            GameObject p2Pattern = electricBall.transform.Find("Pattern P2").gameObject;
            p2Pattern.GetComponent<PatternManager>().enabled = false;
            PatternBehaviour[] patterns = p2Pattern.GetComponents<PatternBehaviour>();
            foreach(PatternBehaviour pattern in patterns) {
                pattern.enabled = false;
            }
            //Le boss meurt avec son explosion
            Animator animator = GetComponentInParent<Animator>();
            if(animator != null) {
                animator.SetTrigger("death");
            }
            ObjectExplosionScript objScript = transform.parent.gameObject.GetComponentInChildren<ObjectExplosionScript>();
            // The listener is set before enabling, so the explosion can call OnScriptEnd when it
            // finishes.
            objScript.listener = this;
            objScript.enabled = true;

            //Terminer le script
            this.enabled = false;
        }
    }
    
    private void Reveal() {
        int newIndex;
        // Rerolls until the index differs from the current one, e.g. with 3 children and index 1
        // shown, a roll of 1 is repeated; with one child any roll is accepted, since the loop
        // could never end otherwise.
        do {
            newIndex = Random.Range(0, transform.childCount);
        } while(newIndex == selectedIndex && transform.childCount > 1);
        // The previous point is hidden before the new one is shown, so only one is active at a
        // time.
        if(selectedIndex >= 0) {
            transform.GetChild(selectedIndex).gameObject.SetActive(false);
        }
        selectedIndex = newIndex;
        transform.GetChild(selectedIndex).gameObject.SetActive(true);
    }

    public void OnScriptEnd() {
        // Both branches clear demoStartBoss2, fire this trigger and destroy the boss; only when
        // demoDefeatBoss2 is not set does it also freeze time, pause and spawn a win layout chosen
        // by demoMapRevealed.
        if(SaveData.isTriggered(GameEvent.demoDefeatBoss2)) {
            SaveData.setTrigger(GameEvent.demoStartBoss2, false, gameObject.scene);
            Trigger();
            Destroy(transform.parent.gameObject);
        } else {
            SaveData.setTrigger(GameEvent.demoStartBoss2, false, gameObject.scene);
            Trigger();
            Destroy(transform.parent.gameObject);
            Time.timeScale = 0;
            PlayerScript.SetGeneralPause(true);
            GameObject winSceneLayout;
            if(SaveData.isTriggered(GameEvent.demoMapRevealed)) {
                winSceneLayout = (GameObject)Resources.Load("Prefabs/WinAltLayout", typeof(GameObject));
            } else {
                winSceneLayout = (GameObject)Resources.Load("Prefabs/WinLayout", typeof(GameObject));
            }
            Instantiate(winSceneLayout);
        }
    }
}
