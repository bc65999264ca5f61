/*
 * Enemy health: on death it gives 5 hp to a PlayerHealthScript on the attacker or one of its
 * parents, and fires all DeathEventTriggers. Without a child Animator it deactivates the object;
 * otherwise it sets "death" and calls OnPnjDestroy, which zeroes velocity by default. While
 * enabled, its sprites are listed in SharedData.npcsRenderer. OnDisable removes them and, when the
 * object itself was deactivated, calls OnObjectDestroyEnd so subclasses can restore state.
 */
using UnityEngine;

public class PnjHealthScript : HealthBehaviour
{

	public override void OnObjectDamage(int damageValue, GameObject inflictedBy)
	{ }

	public override void OnObjectDestroy(GameObject inflictedBy)
	{
		PlayerHealthScript inflictedByPlayer = inflictedBy.GetComponentInParent<PlayerHealthScript>();
		if (inflictedByPlayer != null)
		{
			inflictedByPlayer.AddLife(5);
		}
		DeathEventTrigger[] triggers = gameObject.GetComponents<DeathEventTrigger>();
		foreach (DeathEventTrigger trigger in triggers)
		{
			trigger.Trigger();
		}

		Animator animator = GetComponentInChildren<Animator>();
        Debug.Log(animator);
        if (animator == null)
		{
			base.OnObjectDestroy(inflictedBy);
		}
		else
		{
			animator.SetTrigger("death");
			OnPnjDestroy(inflictedBy, gameObject.GetComponent<Rigidbody2D>());
		}
	}

	// Le PNJ actif est listé pour les effets de la lumière jaune
	private void OnEnable()
	{
		SharedData data = SharedData.GetInstance();
		if (data != null)
		{
			foreach (SpriteRenderer sprite in GetComponentsInChildren<SpriteRenderer>())
			{
				if (!data.npcsRenderer.Contains(sprite))
				{
					data.npcsRenderer.Add(sprite);
				}
			}
		}
	}

	private void OnDisable()
	{
		SharedData data = SharedData.GetInstance();
		if (data != null)
		{
			foreach (SpriteRenderer sprite in GetComponentsInChildren<SpriteRenderer>(true))
			{
				data.npcsRenderer.Remove(sprite);
			}
		}
		// activeSelf is false only when this object itself was deactivated, not when only a parent
		// or just this component was disabled.
		if (!gameObject.activeSelf)
		{
			OnObjectDestroyEnd();
		}
	}

	public virtual void OnPnjDestroy(GameObject inflictedBy, Rigidbody2D body)
	{
		body.velocity = new Vector2(0, 0);
	}

	public virtual void OnObjectDestroyEnd()
	{ }
}
