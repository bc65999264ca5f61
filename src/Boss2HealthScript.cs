/*
 * Health for a two-phase boss that shows a shared boss life bar. Update creates the bar once
 * demoStartBoss2 is triggered, unless demoDefeatBoss2 already is, and damage refreshes the bar's
 * width. On death the bar is destroyed, death triggers fire, the collider is disabled and the
 * sprite greyed. The phase-one patterns under the sibling "ElecBall" are also disabled, and an
 * ObjectExplosionScript starts with this object as listener; its OnScriptEnd then enables the
 * phase-two pattern and Boss2Phase2Script.
 */
using UnityEngine;

public class Boss2HealthScript : HealthBehaviour, ScriptEndListener
{
    private GameObject lifeBar;

    private bool lifeBarCreated = false;

    public override void Update()
    {
        if (!lifeBarCreated && SaveData.isTriggered(GameEvent.demoStartBoss2))
        {
            if (!SaveData.isTriggered(GameEvent.demoDefeatBoss2))
            {
                CreateUI();
            }
            // The flag is set even when the defeat event skips creation, so the save checks stop
            // once the start event has been seen.
            lifeBarCreated = true;
        }
        base.Update();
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
        // Calling CreateUI first means a BossLifeUI(Clone) already in the scene is found and
        // removed, even if this boss never linked to it.
        Destroy(lifeBar);

        DeathEventTrigger[] triggers = gameObject.GetComponents<DeathEventTrigger>();
        foreach (DeathEventTrigger trigger in triggers)
        {
            trigger.Trigger();
        }

        GetComponent<Collider2D>().enabled = false;

        // Tint the boss in gray
        GetComponentInChildren<SpriteRenderer>().color = new Color(0.625f, 0.625f, 0.625f);

        // Stop battle patterns
        GameObject p1Pattern = transform.parent.Find("ElecBall").Find("Pattern P1").gameObject;
        if (p1Pattern != null)
        {
            p1Pattern.GetComponent<PatternManager>().enabled = false;
            PatternBehaviour[] patterns = p1Pattern.GetComponents<PatternBehaviour>();
            foreach (PatternBehaviour pattern in patterns)
            {
                pattern.enabled = false;
            }
        }

        // Set up a death animation
        ObjectExplosionScript deathScript = GetComponentInChildren<ObjectExplosionScript>();
        deathScript.listener = this;
        deathScript.enabled = true;
    }

    // Launch the second part of the fight.
    public void OnScriptEnd()
    {
        GameObject p2Pattern = transform.parent.Find("ElecBall").Find("Pattern P2").gameObject;
        p2Pattern.GetComponent<PatternManager>().enabled = true;

        GameObject boss = transform.parent.Find("Phase2").gameObject;
        boss.GetComponent<Boss2Phase2Script>().enabled = true;
    }

    public void CreateUI()
    {
        // Looks up an existing instance by its clone name first, so a bar already in the scene is
        // reused rather than duplicated.
        lifeBar = GameObject.Find("BossLifeUI(Clone)");
        if (lifeBar == null)
        {
            lifeBar = Instantiate((GameObject)Resources.Load("Prefabs/Enemies/BossLifeUI", typeof(GameObject)));
            GameObject camera = GameObject.FindWithTag("MainCamera");
            if (camera != null)
            {
                lifeBar.transform.parent = camera.transform;
                lifeBar.transform.localPosition = new Vector3(0, -3.4f, 10);
            }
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
                // e.g. hp 30 of maxHp 120 gives a ratio of 0.25; hp at or below 0 gives 0.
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
