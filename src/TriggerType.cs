/// <summary>
/// Whether a trigger only enables, only disables, or does both.
/// </summary>
public enum TriggerType { enableOnly, disableOnly, enableDisable }
