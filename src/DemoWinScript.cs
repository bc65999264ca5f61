/*
 * As soon as it is enabled, fires the inherited event, sets the time scale to zero, pauses the
 * player, shows the win layout prefab, and saves a fixed start room.
 */
using UnityEngine;

public class DemoWinScript : EventTriggerBehaviour
{
    void OnEnable()
    {
        Trigger();
        Time.timeScale = 0;
        PlayerScript.SetGeneralPause(true);
        GameObject layout = (GameObject)Resources.Load("Prefabs/WinTrueLayout", typeof(GameObject));
        Instantiate(layout);
        
        SaveData save = SaveData.getInstance();
        save.startRoom = "Salle2_3_2";
        SaveData.Save(save, 1);
    }
}
