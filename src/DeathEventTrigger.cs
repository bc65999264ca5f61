/*
 * Adds nothing to its base class; only the component type differs, and it keeps the inherited
 * Trigger and settings.
 */
using UnityEngine;

public class DeathEventTrigger : EventTriggerBehaviour
{

}
