using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The current save: start room, play time, rooms of the map and events set. Slots are JSON files
/// under Application.persistentDataPath.
/// </summary>
[System.Serializable]
public class SaveData
{
    private static SaveData instance;
    private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

    // Instant (Time.time) depuis lequel le temps de jeu est compté
    public static float startTime;

    // Salle où reprendre la partie (la première salle pour une nouvelle partie)
    public string startRoom = "Salle1";
    // Temps de jeu, en seconde, avant startTime
    public float gameTime;
    // Données de la carte par nom de salle
    public Dictionary<string, RoomData> rooms = new Dictionary<string, RoomData>();
    // Evénements déclenchés
    public List<GameEvent> events = new List<GameEvent>();

    public static SaveData getInstance()
    {
        if (instance == null)
        {
            instance = new SaveData();
        }
        return instance;
    }

    // Nouvelle partie
    public static void Reset()
    {
        instance = new SaveData();
    }

    private static string SlotPath(int slot)
    {
        return Path.Combine(Application.persistentDataPath, "slot" + slot + ".save.json");
    }

    public static void Save(SaveData save, int slot)
    {
        // Ajoute le temps joué depuis le dernier compte
        save.gameTime += Time.time - startTime;
        startTime = Time.time;
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(SlotPath(slot), JsonSerializer.Serialize(save, options));
    }

    // Charge l'emplacement dans la sauvegarde courante; un emplacement absent ne change rien
    public static void Load(int slot)
    {
        if (IsSaveExist(slot))
        {
            instance = JsonSerializer.Deserialize<SaveData>(File.ReadAllText(SlotPath(slot)), options);
        }
    }

    public static bool IsSaveExist(int slot)
    {
        return File.Exists(SlotPath(slot));
    }

    public static bool isTriggered(GameEvent gameEvent)
    {
        return getInstance().events.Contains(gameEvent);
    }

    /// <summary>
    /// Records the event, then tells the listeners of that scene, hidden ones included.
    /// </summary>
    public static void setTrigger(GameEvent gameEvent, bool value, Scene scene)
    {
        List<GameEvent> events = getInstance().events;
        events.Remove(gameEvent);
        if (value)
        {
            events.Add(gameEvent);
        }
        foreach (GameObject root in scene.GetRootGameObjects())
        {
            foreach (EventAction action in root.GetComponentsInChildren<EventAction>(true))
            {
                action.TriggerEvent(gameEvent);
            }
            foreach (MultiEventAction action in root.GetComponentsInChildren<MultiEventAction>(true))
            {
                action.TriggerEvent(gameEvent);
            }
            foreach (EventAnimation animation in root.GetComponentsInChildren<EventAnimation>(true))
            {
                animation.TriggerEvent(gameEvent);
            }
            foreach (EventMusic music in root.GetComponentsInChildren<EventMusic>(true))
            {
                music.TriggerEvent(gameEvent);
            }
        }
    }
}
