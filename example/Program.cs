/*
 * Drives the game without a player: Main points the save folder at a local directory, and Start
 * registers the scenes and loads the title scene. Play then turns each command word into axis and
 * button states, or into direct menu calls, followed by a number of host frames. After each word,
 * Report reads the live scene, the player, the events, save slot 1, the visible layouts and the
 * music, and returns one line. The clicked flag links Play to Click, and lastSave carries the last
 * seen save time from one Report to the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: loads the prefabs, registers the scenes, loads the title scene, then plays each word
/// of the command line as the player's input and prints what the game did.
/// Words: new, continue, exit (title menu); right, left, up, down, wait (":N" frames);
/// jump[:N] (held N frames), downjump, fire1, fire2[:up|down|upright|downright], cancel, map[:N];
/// resume, help, back, reload, restart, quit (pause or game over menu); ok (win screen).
/// </summary>
public static class Program
{
    public static readonly string[] DefaultRun = { "new", "wait:10", "right:60", "fire1", "wait:20", "jump", "wait:40", "right:200", "wait:10", "cancel", "help", "back", "resume", "right:30", "map" };

    public static int Main(string[] args)
    {
        // Set before Start, so the save-time snapshot in Start and every Report read
        // slot1.save.json from the same saves folder under the working directory.
        Application.persistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "saves");
        Start();
        Console.WriteLine(Report("start"));
        // With no arguments, the built-in DefaultRun sequence is played; the exit code is 0
        // whatever the words did.
        foreach (string word in args.Length > 0 ? args : DefaultRun)
        {
            Console.WriteLine(Play(word));
        }
        return 0;
    }

    // Démarre le jeu comme le moteur : prefabs, scènes, scène titre
    public static void Start()
    {
        Scenes.RegisterAll();
        string slot = Path.Combine(Application.persistentDataPath, "slot1.save.json");
        // Remembering the current write time means the first Report prints a save that already
        // exists as "save", not "save written:".
        lastSave = File.Exists(slot) ? File.GetLastWriteTimeUtc(slot) : DateTime.MinValue;
        SceneManager.LoadSceneAsync("Titre");
        // Two host frames let the asynchronous title load run before the first report.
        Host.RunFrames(2);
    }

    /// <summary>
    /// Plays one word as the player would and returns the report line.
    /// </summary>
    public static string Play(string word)
    {
        string[] parts = word.Split(':');
        // Reset to true for each word and cleared only by Click, so the "(no such button shown)"
        // note can appear only for menu words whose menu is absent.
        clicked = true;
        string name = parts[0].ToLowerInvariant();
        // A missing or non-numeric suffix gives 30 frames: "right:60" holds for 60, while "right"
        // or "right:x" holds for 30.
        int frames = parts.Length > 1 && int.TryParse(parts[1], out int n) ? n : 30;
        switch (name)
        {
            case "new": Click<MenuScript>(menu => menu.NewGame()); Host.RunFrames(5); break;
            case "continue":
                // Checked first, so a missing Continue button gives its own message and no frames
                // run.
                if (GameObject.Find("Continue") == null)
                {
                    return "> continue: no Continue button (no save in slot 1)";
                }
                Click<MenuScript>(menu => menu.ContinueDemo()); Host.RunFrames(5); break;
            case "exit": Click<MenuScript>(menu => menu.ExitGame()); break;
            case "right": Hold("Horizontal", 1, frames); break;
            case "left": Hold("Horizontal", -1, frames); break;
            case "up": Hold("Vertical", 1, frames); break;
            case "down": Hold("Vertical", -1, frames); break;
            case "wait": Host.RunFrames(frames); break;
            // Without a suffix, the jump is held 20 frames; "jump:5" holds it for 5. Ten more
            // frames let the jump play out before the report.
            case "jump": Press("Jump", parts.Length > 1 ? frames : 20); Host.RunFrames(10); break;
            case "downjump":
                // Down is held for two frames before the press, so it is already set when Jump is
                // read.
                Input.SetAxis("Vertical", -1);
                Host.RunFrames(2);
                Press("Jump", 2);
                Input.SetAxis("Vertical", 0);
                Host.RunFrames(30);
                break;
            case "fire1": Press("Fire1", 1); Host.RunFrames(20); break;
            case "fire2":
                string aim = parts.Length > 1 ? parts[1] : "";
                // The aim is matched by prefix and suffix: "upright" gives Vertical 1 and
                // Horizontal 1, "down" gives -1 and 0, and no aim gives 0 and 0. Both axes go back
                // to 0 right after the press.
                Input.SetAxis("Vertical", aim.StartsWith("up") ? 1 : aim.StartsWith("down") ? -1 : 0);
                Input.SetAxis("Horizontal", aim.EndsWith("right") ? 1 : 0);
                Press("Fire2", 1);
                Input.SetAxis("Vertical", 0);
                Input.SetAxis("Horizontal", 0);
                Host.RunFrames(20);
                break;
            case "cancel": Press("Cancel", 1); break;
            case "map":
                // The report is taken while Map is still held, then again two frames after
                // release, so both map states appear in the output.
                Input.SetButton("Map", true);
                Host.RunFrames(parts.Length > 1 ? frames : 10);
                string held = Report(word + " (held)");
                Input.SetButton("Map", false);
                Host.RunFrames(2);
                return held + Environment.NewLine + Report(word + " (released)");
            case "resume": Click<PauseScript>(pause => pause.Resume()); Host.RunFrames(2); break;
            case "help": Click<PauseScript>(pause => pause.ShowHelp()); Host.RunFrames(1); break;
            case "back": Click<PauseScript>(pause => pause.HideHelp()); Host.RunFrames(1); break;
            case "reload":
                // The game-over menu is tried first; the pause menu's method runs only if no
                // game-over menu is found.
                if (!Click<GameOverScript>(menu => menu.Reload())) Click<PauseScript>(pause => pause.Reload());
                Host.RunFrames(5);
                break;
            case "restart":
                if (!Click<GameOverScript>(menu => menu.Restart())) Click<PauseScript>(pause => pause.Restart());
                Host.RunFrames(5);
                break;
            case "quit":
                if (!Click<GameOverScript>(menu => menu.Quit())) Click<PauseScript>(pause => pause.Quit());
                break;
            case "ok": Click<WinScript>(win => win.Continue()); Host.RunFrames(2); break;
            // Unknown words run no frames and skip the report.
            default: return "> " + word + ": unknown word";
        }
        return Report(word + (clicked ? "" : " (no such button shown)"));
    }

    private static bool clicked;

    // Un bouton du menu affiché : l'hôte appelle sa méthode comme le ferait le clic
    private static bool Click<T>(Action<T> action) where T : MonoBehaviour
    {
        // Only the first menu of type T that is found is used. The frame after the call lets the
        // menu's effect reach the scene.
        T[] menus = UnityEngine.Object.FindObjectsOfType<T>();
        clicked = menus.Length > 0;
        if (!clicked)
        {
            return false;
        }
        action(menus[0]);
        Host.RunFrame();
        return true;
    }

    /// <summary>
    /// The extra frame after the axis goes back to 0 lets the release be seen before the next word.
    /// </summary>
    private static void Hold(string axis, float value, int frames)
    {
        Input.SetAxis(axis, value);
        Host.RunFrames(frames);
        Input.SetAxis(axis, 0);
        Host.RunFrame();
    }

    private static void Press(string button, int frames)
    {
        Input.SetButton(button, true);
        Host.RunFrames(frames);
        Input.SetButton(button, false);
        Host.RunFrame();
    }

    /// <summary>
    /// Write time of slot 1 as seen by the last Report, used to flag each new write once.
    /// </summary>
    private static DateTime lastSave = DateTime.MinValue;

    /// <summary>
    /// What the game shows: scene and room, player position and hp, events, save slot 1, layouts
    /// shown and the music playing.
    /// </summary>
    public static string Report(string word)
    {
        List<string> parts = new List<string> { "> " + word };
        SharedData data = SharedData.GetInstance();
        // The room part is added only when a SharedData instance exists, so the title scene shows
        // just its scene name.
        parts.Add("scene " + SceneManager.GetActiveScene().name + (data != null ? " room " + data.GetTrueSceneName() : ""));
        GameObject player = GameObject.FindWithTag("Player");
        if (player != null)
        {
            PlayerHealthScript health = player.GetComponent<PlayerHealthScript>();
            parts.Add(string.Format("player ({0:0.00}, {1:0.00}) hp {2}/{3}", player.transform.position.x, player.transform.position.y, health.hp, health.maxHp));
        }
        parts.Add("events [" + string.Join(",", SaveData.getInstance().events) + "]");
        string slot = Path.Combine(Application.persistentDataPath, "slot1.save.json");
        if (SaveData.IsSaveExist(1))
        {
            DateTime written = File.GetLastWriteTimeUtc(slot);
            SaveData saved = JsonSerializer.Deserialize<SaveData>(File.ReadAllText(slot), new JsonSerializerOptions { IncludeFields = true });
            // A write time that differs from the last one seen is labelled "save written:" and
            // then stored, so later reports show the same write as plain "save". IncludeFields
            // lets the serializer fill SaveData's public fields.
            parts.Add(string.Format("{0} slot 1 (room {1}, events [{2}], {3:0.0} s)", written != lastSave ? "save written:" : "save", saved.startRoom, string.Join(",", saved.events), saved.gameTime));
            lastSave = written;
        }
        List<string> shown = new List<string>();
        foreach (string tag in new[] { "PauseLayout", "HelpLayout", "GameOverLayout" })
        {
            // The pause, help and game-over layouts are found by tag, and the win screens by their
            // clone names.
            if (GameObject.FindWithTag(tag) != null) shown.Add(tag);
        }
        foreach (string win in new[] { "WinLayout(Clone)", "WinAltLayout(Clone)", "WinTrueLayout(Clone)" })
        {
            if (GameObject.Find(win) != null) shown.Add(win);
        }
        GameObject map = GameObject.FindWithTag("GeneMapCamera");
        // The GeneMapCamera object exists for the whole zone, so only an enabled camera marks the
        // general map as shown.
        if (map != null && map.GetComponent<Camera>().enabled) shown.Add("general map");
        if (GameObject.Find("Menu") != null) shown.Add("title menu" + (GameObject.Find("Continue") != null ? " with Continue" : ""));
        if (shown.Count > 0) parts.Add("shown: " + string.Join(", ", shown));
        GameObject music = GameObject.Find("AudioManager");
        // Music is listed only while the AudioManager's own source is playing.
        if (music != null && music.GetComponent<AudioSource>().isPlaying) parts.Add("music " + music.GetComponent<AudioSource>().clip.name);
        if (Application.quitRequested) parts.Add("quit asked");
        return string.Join(" | ", parts);
    }
}
