using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh engine with the game's prefabs and scenes registered, and its own save
/// folder.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string saveFolder;

    protected GameTest()
    {
        Host.Reset();
        saveFolder = Path.Combine(Path.GetTempPath(), "platformer-tests-" + Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = saveFolder;
        SaveData.Reset();
        SaveData.startTime = 0;
        Scenes.RegisterAll();
    }

    public void Dispose()
    {
        if (Directory.Exists(saveFolder))
        {
            Directory.Delete(saveFolder, true);
        }
    }

    // Lance le jeu depuis l'écran titre, puis une nouvelle partie jusqu'à la première salle
    protected static void StartNewGame()
    {
        SceneManager.LoadSceneAsync("Titre");
        Host.RunFrames(2);
        Program.Play("new");
    }

    protected static GameObject Player()
    {
        return GameObject.FindWithTag("Player");
    }

    // Une scène de test construite comme celles de l'exemple, avec SharedData
    protected static Scene Room(string name, Action build)
    {
        return Host.CreateScene(name, build);
    }
}
