using UnityEngine;

/// <summary>
/// Death effect: starts when the script is enabled, lasts duration seconds, then disables itself
/// and tells its listener.
/// </summary>
public class ObjectExplosionScript : MonoBehaviour
{
    [Tooltip("Durée de l'explosion, en seconde")]
    public float duration = 1f;

    [HideInInspector]
    public ScriptEndListener listener;

    private float cooldown;

    void OnEnable()
    {
        cooldown = duration;
        // Les particules de l'explosion, s'il y en a
        ParticleSystem particles = GetComponentInChildren<ParticleSystem>();
        if (particles != null)
        {
            particles.Play();
        }
    }

    void Update()
    {
        cooldown -= Time.deltaTime;
        if (cooldown <= 0)
        {
            enabled = false;
            if (listener != null)
            {
                listener.OnScriptEnd();
            }
        }
    }
}
