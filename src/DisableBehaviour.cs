using UnityEngine;
using System.Collections.Generic;

public class DisableBehaviour : StateMachineBehaviour
{
    [Tooltip("Scripts à désactiver temporairement")]
    public List<string> scriptsName;

    /// <summary>
    /// Each name is resolved with Type.GetType and searched on the animator's object and its
    /// children. Components that are not found are skipped.
    /// </summary>
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        MonoBehaviour script;
        foreach (string scriptName in scriptsName)
        {
            script = (MonoBehaviour) animator.gameObject.GetComponentInChildren(System.Type.GetType(scriptName));
            if (script != null)
            {
                script.enabled = false;
            }
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The object is deactivated before the scripts are re-enabled, so their OnEnable runs only
        // when the object is next activated; inactive objects are searched too for that reason.
        animator.gameObject.SetActive(false);

        MonoBehaviour script;
        foreach (string scriptName in scriptsName)
        {
            script = (MonoBehaviour) animator.gameObject.GetComponentInChildren(System.Type.GetType(scriptName), true);
            if (script != null)
            {
                script.enabled = true;
            }
        }
    }
}
