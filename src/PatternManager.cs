using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs one pattern at a time: after an initial offset, each enabled PatternBehaviour counts down
/// its own cooldown and the first one reaching zero fires while none is active.
/// </summary>
public class PatternManager : MonoBehaviour
{
    #region ParamPublic

    public float offset;

    #endregion

    #region ParamPrivate
    /// <summary>
    /// Kept across OnEnable calls, so entries are never removed; Contains stops duplicates when the
    /// object is re-enabled.
    /// </summary>
    List<PatternBehaviour> patterns = new List<PatternBehaviour>();
    PatternBehaviour activePattern;
    float cooldown;

    #endregion

    #region Initialisation
    //Initialisation Awake before OnEnable (not like Start)
    void OnEnable()
    {
        //Variables reinit
        activePattern = null;

        //Chargement des components "Pattern" juste au-dessus
        foreach (PatternBehaviour p in gameObject.GetComponents<PatternBehaviour>())
        {
            //Rajoute seuelemnt les components qui sont actifs ET qui ne sont pas déjà présent dans la liste issu de patterns générés dynamiquement
            if (p.enabled && !patterns.Contains(p))
                patterns.Add(p);


            //Randomize le premier offset de pattern
            p.callCooldown = Random.Range(p.callFrequency, p.callFrequency + p.callDelta);
        }

        //Premier offset = offset de base une fois activé le pattern
        cooldown = offset;

    }
    #endregion

    #region Updaters
    /// <summary>
    /// Cooldowns count in Time.deltaTime, which inside FixedUpdate is the fixed step.
    /// </summary>
    void FixedUpdate()
    {
        //Si un pattern est en cours
        if (activePattern != null && !activePattern.isActive)
            activePattern = null;

        //Pattern Cooldown (Scale : Time - offset)
        if (cooldown > 0)
            cooldown -= Time.deltaTime;
        else
        {
            //Déroulement des patterns (actif, non-actif mais en décompte, exécution
            foreach (PatternBehaviour pattern in patterns)
            {
                //Si le components de patterns existe
                if (pattern != null)
                {
                    //dérouler à partir du moment où le pattern n'est pas déjà actif
                    if (!pattern.isActive)
                    {
                        // Only inactive patterns count down, so a pattern's next call is measured
                        // from its last Fire, not from its end.
                        pattern.callCooldown -= Time.deltaTime;
                        //Une fois le cooldown écoulé
                        if (pattern.callCooldown <= 0 && activePattern == null)
                        {
                            // Later patterns in the list still count down this frame but cannot
                            // fire; their cooldown stays at or below zero and they fire first once
                            // the slot frees.
                            activePattern = pattern;
                            //Réinitialiser le cooldjn du pattern à la fin (boucle de jeu entière)
                            pattern.callCooldown = Random.Range(pattern.callFrequency, pattern.callFrequency + pattern.callDelta);
                            //Et exécuter le pattern
                            pattern.Fire();
                        }
                    }
                }
            }
        }
    }
    #endregion
}
