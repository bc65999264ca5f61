/*
 * Boss health that instantiates its own life bar under the main camera on Start and resizes it on
 * each hit. On death it destroys the bar and any object tagged BullAOE, sets "death" on the parent
 * group's Animator, returns to the previous music and enables an ObjectExplosionScript. That
 * script's listener fires the DeathEventTriggers and destroys the whole parent group once the
 * script ends.
 */
using UnityEngine;

public class BullHealthScript : HealthBehaviour
{
    /// <summary>
    /// Holds the health object so that the triggers and the group removal wait until the explosion
    /// script reports its end, rather than running at the moment of death.
    /// </summary>
    private class ScriptEndListenerImpl : ScriptEndListener
    {

        private GameObject gameObject;

        public ScriptEndListenerImpl(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }

        public void OnScriptEnd()
        {
            DeathEventTrigger[] triggers = gameObject.GetComponents<DeathEventTrigger>();
            foreach (DeathEventTrigger trigger in triggers)
            {
                trigger.Trigger();
            }
            // The group is removed once, whatever the number of triggers.
            Destroy(gameObject.transform.parent.gameObject);
        }

    }

    private GameObject lifeBar;

    private void Start()
    {
        CreateUI();
    }

    public override void OnObjectDamage(int damageValue, GameObject inflictedBy)
    {
        if (lifeBar == null)
        {
            CreateUI();
        }
        UpdateHUD();
    }

    public override void OnObjectDestroy(GameObject inflictedBy)
    {
        if (lifeBar == null)
        {
            CreateUI();
        }
        Destroy(lifeBar);
        GameObject bullGroup = gameObject.transform.parent.gameObject;
        bullGroup.GetComponent<Animator>().SetTrigger("death");

        GameObject bullAOE = GameObject.FindWithTag("BullAOE");
        if (bullAOE != null)
        {
            Destroy(bullAOE);
        }
        
        ObjectExplosionScript deathScript = GetComponentInChildren<ObjectExplosionScript>();
        deathScript.listener = new ScriptEndListenerImpl(gameObject);
        deathScript.enabled = true;

        AudioManager.BackToPrevMusic(true, true);
    }

    public void CreateUI()
    {
        // Unlike Boss2HealthScript, no existing bar is searched for; each call instantiates a new
        // one.
        lifeBar = Instantiate((GameObject)Resources.Load("Prefabs/Enemies/BossLifeUI", typeof(GameObject)));
        GameObject camera = GameObject.FindWithTag("MainCamera");
        if (camera != null)
        {
            lifeBar.transform.parent = camera.transform;
            lifeBar.transform.localPosition = new Vector3(0, -3.4f, 10);
        }
        InitHUD();
    }

    private void UpdateHUD()
    {
        if (lifeBar != null)
        {
            LifeBarScript lifeUI = lifeBar.GetComponentInChildren<LifeBarScript>();
            if (lifeUI != null && maxHp > 0)
            {
                // e.g. hp 5 of maxHp 20 scales the bar to 0.25.
                lifeUI.UpdateSize(hp > 0 ? hp / (float)maxHp : 0);
            }
        }
    }
    private void InitHUD()
    {
        if (lifeBar != null)
        {
            LifeBarScript lifeUI = lifeBar.GetComponentInChildren<LifeBarScript>();
            if (lifeUI != null && maxHp > 0)
            {
                lifeUI.UpdateSize(hp > 0 ? hp / (float)maxHp : 0);
            }
        }
    }
}
