/*
 * Tracks whether its object stands in yellow, blue or red light and applies the effects.
 * LightVerification, which this class never calls itself, tests every light registered in
 * SharedData against this transform and compares the result with the stored flags. A change of
 * yellow state starts an alpha fade of the shared NPC sprites, which Update runs. A change of red
 * state starts or stops damage coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LightEffectScript : MonoBehaviour
{
    [HideInInspector]
    public bool isInYellowLight;
    [HideInInspector]
    public bool isInBlueLight;
    [HideInInspector]
    public bool isInRedLight;
    [Tooltip("Indique si l'objet est affecté par la lumière jaune")]
    public bool isAffectedByYellowLight = true;
    [Tooltip("Indique si l'objet est affecté par la lumière bleu")]
    public bool isAffectedByBlueLight = true;
    [Tooltip("Indique si l'objet est affecté par la lumière rouge")]
    public bool isAffectedByRedLight = true;
    [Tooltip("Durée de disparition/apparition des ennemis dû à la lumière jaune")]
    public float yellowLightFadingDuration = 1.0f;
    [Tooltip("Coefficient de vitesse infligée par la lumière bleu")]
    public float blueLightCoef = 0.5f;
    [Tooltip("Quantité de dégâts infligée par la lumière rouge")]
    public int redLightDotValue = 10;
    [Tooltip("Fréquence (en s) des dégâts infligée par la lumière rouge")]
    public float redLightDotFrequency = 1f;
    [Tooltip("Quantité de dégâts infligée en quittant la lumière rouge")]
    public int redLightExitDotValue = 5;
    [Tooltip("Fréquence (en s) des dégâts infligée en quittant la lumière rouge")]
    public float redLightExitDotFrequency = 1f;
    [Tooltip("Durée (en s) des dégâts infligée en quittant la lumière rouge")]
    public float redLightExitDuration = 4f;

    private SharedData data;
    private float startTime;    // début du temps de transition vu opaque/invisible
    /// <summary>
    /// Taken from SharedData when a fade starts; Update changes the alpha of every renderer in it,
    /// not only this object's.
    /// </summary>
    private List<SpriteRenderer> npcs;
    private Coroutine stayInRedLight;

    void Awake()
    {
        data = SharedData.GetInstance();
    }

    void Update()
    {
        // recherche de la transition invisible/opaque
        if (startTime > 0.0f)
        {
            // Example with a duration of 1: after 0.25 s alpha is 0.25, and SmoothStep gives about
            // 0.16, shown as 0.84 when leaving the light. SmoothStep clamps, so the last frame
            // sets exactly 1 or 0.
            float alpha = (Time.time - startTime) / yellowLightFadingDuration;       // transparence par lerp
            float progress = Mathf.SmoothStep(0.0f, 1.0f, alpha);   // adoucissement des valeurs extrêmes (lissage)
            if (! isInYellowLight)      // si out = invisible
            {
                progress = 1.0f - progress;
            }
            // npcs is assigned whenever a fade starts, entering or leaving yellow light.
            foreach (SpriteRenderer npc in npcs)
            {
                npc.color = new Color(npc.color.r, npc.color.g, npc.color.b, progress);
            }
            if (alpha >= 1.0f)      // transition terminée
            {
                if (isInYellowLight)
                {
                    // Enemies are hidden on the camera only when the fade into yellow light has
                    // finished, whereas they are shown at once when the fade out starts.
                    Camera.main.GetComponent<CameraScript>().SetEnnemyVisible(false);
                }
                startTime = 0.0f;
            }
        }
    }

    /// <summary>
    /// Each flag becomes true if at least one light of that colour reaches the object and the
    /// object is affected by it. Colours other than the three constants, such as 0, match no case.
    /// </summary>
    public void LightVerification()
    {
        if (data != null)
        {
            bool isInYellowLightNext = false;
            bool isInBlueLightNext = false;
            bool isInRedLightNext = false;

            foreach (LightScript light in data.lights)
            {
                switch (light.color)
                {
                    case LightScript.YELLOW:
                        if (isAffectedByYellowLight && light.IsTargetInLight(transform))
                        {
                            isInYellowLightNext = true;
                        }
                        break;
                    case LightScript.BLUE:
                        if (isAffectedByBlueLight && light.IsTargetInLight(transform))
                        {
                            isInBlueLightNext = true;
                        }
                        break;
                    case LightScript.RED:
                        if (isAffectedByRedLight && light.IsTargetInLight(transform))
                        {
                            isInRedLightNext = true;
                        }
                        break;
                }
            }

            // If the state flips again in the middle of a fade, the fade restarts from the
            // beginning, so the alpha jumps to the starting value of the new direction.
            if (isAffectedByYellowLight && isInYellowLight != isInYellowLightNext)
            {
                startTime = Time.time;      // début de la transition
                npcs = data.npcsRenderer;
                if (! isInYellowLightNext)      // si out = ennemi visible
                {
                    Camera.main.GetComponent<CameraScript>().SetEnnemyVisible(true);
                }
            }
            // création d'une coroutine pour entrer et sortir de la lumière rouge pour recevoir des dégâts
            if (isAffectedByRedLight && isInRedLight != isInRedLightNext)
            {
                // Entering starts a loop that deals damage after each full period. Leaving starts
                // a separate, fixed series of exit hits; that series is not stored, so it keeps
                // running even if the object enters the light again.
                if (isInRedLightNext)
                {
                    stayInRedLight = StartCoroutine(StayInRedLight());
                }
                else
                {
                    // La boucle de l'entrée s'arrête, sinon elle reprendrait au retour dans la lumière
                    StopCoroutine(stayInRedLight);
                    StartCoroutine(ExitRedLight());
                }
            }

            // The flags are written after the coroutines start. StayInRedLight reads isInRedLight
            // only after its first wait, so it sees the new value.
            isInYellowLight = isInYellowLightNext;
            isInBlueLight = isInBlueLightNext;
            isInRedLight = isInRedLightNext;
        }
    }

    /// <summary>
    /// Example with a frequency of 1 and a value of 10: no damage on entry, then 10 at 1 s and
    /// another 10 every second while isInRedLight stays true.
    /// </summary>
    private IEnumerator StayInRedLight()
    {
        HealthBehaviour health = GetComponent<HealthBehaviour>();
        if (health != null && redLightDotFrequency > 0f)
        {
            yield return new WaitForSeconds(redLightDotFrequency);
            while (isInRedLight)
            {
                health.Damage(redLightDotValue, gameObject);
                yield return new WaitForSeconds(redLightDotFrequency);
            }
        }
    }

    /// <summary>
    /// Example with a duration of 4, a frequency of 1 and a value of 5: max is 4, giving hits of 5
    /// at 1, 2, 3 and 4 s after leaving. A duration of 3.5 is truncated to 3 hits.
    /// </summary>
    private IEnumerator ExitRedLight()
    {
        HealthBehaviour health = GetComponent<HealthBehaviour>();
        if (health != null && redLightExitDotFrequency > 0f)
        {
            int max = (int) (redLightExitDuration / redLightExitDotFrequency);
            yield return new WaitForSeconds(redLightExitDotFrequency);
            for (int i = 0; i < max; ++ i)
            {
                health.Damage(redLightExitDotValue, gameObject);
                yield return new WaitForSeconds(redLightExitDotFrequency);
            }
        }
    }
}
