using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh engine world with its own save folder, the example's scene builders
/// registered and the SoundManager prefab built, as the example starts the game.
/// </summary>
public abstract class World : IDisposable
{
    protected World()
    {
        EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "domino-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(EngineHost.PersistentDataPath);
        EngineHost.Reset();
        Scenes.Register();
        Scenes.BuildSoundManager();
    }

    public void Dispose()
    {
        EngineHost.Reset();
        Directory.Delete(EngineHost.PersistentDataPath, true);
    }

    protected static GameController Game
    {
        get { return Singleton<GameController>.Instance; }
    }

    /// <summary>Sets up saved data as an earlier run would have left it, then starts a scene.</summary>
    protected static void Load(string scene, Action<GameController> saved = null)
    {
        if (saved != null)
        {
            Game.Init();
            saved(Game);
            Game.SetUserData();
            Reload();
        }
        EngineHost.LoadScene(scene);
        EngineHost.Run(0.5f);
    }

    /// <summary>A new run: a fresh controller reads the saved data back.</summary>
    protected static void Reload()
    {
        UnityEngine.Object.Destroy(Game.gameObject);
        Game.Init();
    }

    protected static GameObject Obj(string name)
    {
        GameObject go = EngineHost.FindAny(name);
        Assert.True(go != null, "no object " + name);
        return go;
    }

    protected static T Get<T>(string name) where T : Component
    {
        return Obj(name).GetComponent<T>();
    }
}
