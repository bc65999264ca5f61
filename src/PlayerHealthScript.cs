/*
 * Player health linked to the scene's LifeUI object, whose LifeBarScript and SpriteNumberScript
 * children show the bar ratio and the hp number. Damage from the player's own object is applied
 * even while invincible and starts no new window. Death refreshes the HUD, spawns the
 * GameOverLayout prefab and destroys the player. AddLife and Refill raise hp up to maxHp and
 * refresh the HUD.
 */
using UnityEngine;

public class PlayerHealthScript : HealthBehaviour
{

	private GameObject lifeBar;

    private void Start()
    {
        LinkUI();
    }

    public void Refill()
    {
        hp = maxHp;
        UpdateHUD();
    }

    public override int InflictDamage(int damageValue, GameObject inflictedBy)
    {
        if (inflictedBy == gameObject)
        {
            // Self damage ignores canDamage and leaves out ENABLE_RECOVERY, so it is never blocked
            // and never starts a flash.
            return DO_DAMAGE;
        }
        else
        {
            return base.InflictDamage(damageValue, inflictedBy);
        }
    }

    public override void OnObjectDamage(int damageValue, GameObject inflictedBy)
    {
        if (lifeBar == null)
        {
            LinkUI();
        }
        UpdateHUD();
    }

    public override void OnObjectDestroy(GameObject inflictedBy)
    {
        if (lifeBar == null)
        {
            LinkUI();
        }
        UpdateHUD();

        Instantiate((GameObject)Resources.Load("Prefabs/GameOverLayout", typeof(GameObject)));
        Destroy(gameObject);
    }

    public void AddLife(int amount)
    {
        // e.g. hp 18 of maxHp 20 plus 5 is capped at 20.
        hp += amount;
        if (hp > maxHp)
        {
            hp = maxHp;
        }

        if (lifeBar == null)
        {
            LinkUI();
        }
        UpdateHUD();
    }

    public void LinkUI()
    {
        // The first object tagged LifeUI is kept and every other one is destroyed.
        GameObject[] lifeObjects = GameObject.FindGameObjectsWithTag("LifeUI");
        if (lifeObjects.Length > 0)
        {
            this.lifeBar = lifeObjects[0];
            // remove all other objects
            for (int i = 1; i < lifeObjects.Length; i++)
            {
                Destroy(lifeObjects[i]);
            }
            InitHUD();
        }
    }

    private void UpdateHUD()
    {
        if (lifeBar != null)
        {
            LifeBarScript lifeUI = lifeBar.GetComponentInChildren<LifeBarScript>();
            if (lifeUI != null && maxHp > 0)
            {
                lifeUI.UpdateSize(hp > 0 ? hp / (float)maxHp : 0);
            }
        
            SpriteNumberScript textUI = lifeBar.GetComponentInChildren<SpriteNumberScript>();
            if (textUI != null)
            {
                textUI.UpdateText(hp);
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

            SpriteNumberScript textUI = lifeBar.GetComponentInChildren<SpriteNumberScript>();
            if (textUI != null)
            {
                textUI.UpdateText(hp);
            }
        }
    }
}
