// Stand-in for the Unity engine's player loop and its Time, Input, Screen, Application and Debug (not Unity's code).
// EngineHost is not Unity API: it is the host's side (frames, taps, keys, screen, scenes, reset).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.EventSystems;

namespace UnityEngine;

public static class EngineHost
{
    static string _path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DominoPuzzle");
    static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
    static string _pendingScene;

    public static readonly List<string> LoadedScenes = new List<string>();
    public static readonly List<string> Logs = new List<string>();
    public static readonly List<string> OpenedUrls = new List<string>();
    public static Vector3 MousePosition { get; set; }

    // Where Application.persistentDataPath points (the PlayerPrefs file lives there).
    public static string PersistentDataPath
    {
        get { return _path; }
        set { _path = value; PlayerPrefs.Load(); }
    }

    // Empties the world and the host state; scene builders and PersistentDataPath stay.
    public static void Reset()
    {
        foreach (var go in World.Objects.ToArray())
            try { World.Kill(go); } catch (Exception) { }
        World.Objects.Clear(); World.Routines.Clear(); World.Invokes.Clear(); World.Destroys.Clear();
        World.InFrame = false;
        DG.Tweening.Tweener._all.Clear();
        Time._time = 0; Time.frameCount = 0; Time.timeScale = 1f;
        AudioListener.volume = 1f;
        Input._pending.Clear(); Input._down.Clear(); MousePosition = Vector3.zero;
        SetScreen(1080, 1920, null);
        Logs.Clear(); OpenedUrls.Clear(); LoadedScenes.Clear(); _pendingScene = null;
        Billing.Store._owned.Clear();
        SupersonicEvents.Clear(); Supersonic.Agent.ShownVideos = 0;
        Resources._cache.Clear();
        PlayerPrefs.Load();
    }

    // One frame of 1/60 s unscaled.
    public static void Frame()
    {
        World.InFrame = true;
        try
        {
            Time.frameCount++;
            Time._time += Time.deltaTime;
            Input._down.UnionWith(Input._pending);
            Input._pending.Clear();

            // FixedUpdate runs exactly once per frame here. Unity runs it on its own fixed
            // timestep, which can mean zero or several calls in one frame.
            World.Each("FixedUpdate");
            foreach (var b in World.Scripts())
                if (!b._started && b._awoken && b._enabled && !b._destroyed && b.gameObject.activeInHierarchy)
                {
                    b._started = true;
                    World.Call(b, "Start");
                }
            World.Each("Update");
            World.RunRoutines(false);
            World.RunInvokes();
            DG.Tweening.Tweener.UpdateAll(Time.deltaTime);
            World.Each("LateUpdate");
            foreach (var go in World.Objects.ToArray())
            {
                var cam = go.GetComponent<Camera>();
                if (cam == null || !cam.enabled || !go.activeInHierarchy) continue;
                foreach (var c in go._comps.ToArray())
                    if (c is MonoBehaviour && ((MonoBehaviour)c)._enabled && !c._destroyed) World.Call(c, "OnPostRender");
            }
            World.RunRoutines(true);
            World.RunDestroys();
        }
        finally
        {
            World.InFrame = false;
            Input._down.Clear();
        }
        if (_pendingScene != null)
        {
            var s = _pendingScene;
            _pendingScene = null;
            LoadScene(s);
        }
    }

    public static void Run(float seconds)
    {
        int n = (int)Math.Ceiling(seconds * 60f - 1e-4f);
        for (int i = 0; i < n; i++) Frame();
    }

    public static void PointerDown(GameObject go) { Send<IPointerDownHandler>(go, h => h.OnPointerDown(Pointer(1))); }
    public static void PointerUp(GameObject go) { Send<IPointerUpHandler>(go, h => h.OnPointerUp(Pointer(1))); }
    public static void Click(GameObject go, int clickCount = 1) { Send<IPointerClickHandler>(go, h => h.OnPointerClick(Pointer(clickCount))); }

    // A double tap is two taps, the second with click count 2, as the event system reports them.
    public static void Tap(GameObject go, int clickCount = 1)
    {
        for (int n = 1; n <= clickCount; n++)
        {
            PointerDown(go);
            PointerUp(go);
            Click(go, n);
        }
    }

    public static void Drag(GameObject go, Vector2 delta)
    {
        var e = Pointer(0);
        e.delta = delta;
        Send<IDragHandler>(go, h => h.OnDrag(e));
    }

    static PointerEventData Pointer(int clickCount)
    {
        return new PointerEventData { position = MousePosition, clickCount = clickCount };
    }

    // Enabled handlers on the object, else on its nearest parent that has one.
    static void Send<T>(GameObject go, Action<T> call) where T : class
    {
        for (var g = go; g != null && g.activeInHierarchy; g = g.transform._parent == null ? null : g.transform._parent.gameObject)
        {
            bool any = false;
            foreach (var c in g._comps.ToArray())
                if (c is T && !c._destroyed && (!(c is Behaviour) || ((Behaviour)c)._enabled)) { any = true; call(c as T); }
            if (any) return;
        }
    }

    public static void PressKey(KeyCode key) { Input._pending.Add(key); }

    // Pixels row-major from the bottom row: index x + y * width.
    public static void SetScreen(int width, int height, Color32[] pixels)
    {
        Screen.width = width;
        Screen.height = height;
        Screen._pixels = pixels;
    }

    public static void Hit(GameObject go, GameObject other) { go.SendMessage("OnCollisionEnter", new Collision(other)); }
    public static void Leave(GameObject go, GameObject other) { go.SendMessage("OnCollisionExit", new Collision(other)); }
    // The engine reports no trigger on a disabled collider.
    public static void Enter(GameObject go, GameObject other)
    {
        var c = go.GetComponent<Collider>();
        if (c == null || c.enabled) go.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
    }

    public static void RegisterScene(string name, Action build) { _scenes[name] = build; }

    public static void LoadScene(string name)
    {
        foreach (var go in World.Objects.ToArray())
            if (go.transform._parent == null && !go._keep) World.Kill(go);
        LoadedScenes.Add(name);
        Action build;
        if (_scenes.TryGetValue(name, out build)) build();
        else Debug.Log("No scene builder for " + name);
    }

    internal static void RequestScene(string name)
    {
        if (World.InFrame) _pendingScene = name;
        else LoadScene(name);
    }

    public static GameObject FindAny(string name)
    {
        foreach (var go in World.Objects) if (go.name == name) return go;
        return null;
    }

    public static List<GameObject> AllObjects() { return new List<GameObject>(World.Objects); }
}

public static class Time
{
    internal static double _time;
    public static float time { get { return (float)_time; } }
    /// <summary>
    /// A fixed 1/60 s scaled by timeScale, for example 0.5/60 at half speed and 0 when paused.
    /// Unity measures the real frame time instead.
    /// </summary>
    public static float deltaTime { get { return timeScale / 60f; } }
    public static float timeScale { get; set; } = 1f;
    public static int frameCount { get; internal set; }
}

public enum KeyCode { Escape = 27 }

public static class Input
{
    internal static readonly HashSet<KeyCode> _pending = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>();
    public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
    public static Vector3 mousePosition { get { return EngineHost.MousePosition; } }
}

public static class Screen
{
    internal static Color32[] _pixels;
    public static int width { get; internal set; } = 1080;
    public static int height { get; internal set; } = 1920;

    internal static Color32 Pixel(int x, int y)
    {
        if (_pixels == null || x < 0 || y < 0 || x >= width || y >= height || x + y * width >= _pixels.Length) return new Color32(0, 0, 0, 255);
        return _pixels[x + y * width];
    }
}

public static class Application
{
    public static string persistentDataPath { get { return EngineHost.PersistentDataPath; } }

    public static void OpenURL(string url)
    {
        // The URL is only recorded and printed, and nothing opens, unlike Unity, which hands it to
        // the system.
        EngineHost.OpenedUrls.Add(url);
        Console.WriteLine("OpenURL: " + url);
    }
}

public static class Debug
{
    public static void Log(object message) { Write(message); }
    /// <summary>
    /// Errors are written exactly like plain messages, with no error level, unlike Unity.
    /// </summary>
    public static void LogError(object message) { Write(message); }
    public static void LogFormat(string format, params object[] args) { Write(string.Format(format, args)); }

    static void Write(object message)
    {
        var s = message == null ? "Null" : message.ToString();
        EngineHost.Logs.Add(s);
        Console.WriteLine(s);
    }
}
