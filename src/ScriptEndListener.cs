/// <summary>
/// Callback contract for objects notified when a script finishes running.
/// </summary>
public interface ScriptEndListener
{
    void OnScriptEnd();
}
