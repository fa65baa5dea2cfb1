// Stand-in for the Unity engine's assets (Resources, textures, sprites, text, audio clips) and PlayerPrefs (not Unity's code).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine;

public class TextAsset : Object { public string text { get; internal set; } }
public class Sprite : Object { }
public class AudioClip : Object { }

public enum TextureFormat { RGB24 = 3 }

public class Texture : Object
{
    public int width { get; protected set; }
    public int height { get; protected set; }
}

public class Texture2D : Texture
{
    Color32[] _px;

    internal Texture2D() { _px = new Color32[0]; }
    /// <summary>
    /// The format and mipChain arguments are ignored, and every texture stores plain Color32
    /// pixels. Unity uses both arguments for the texture's storage.
    /// </summary>
    public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
    {
        this.width = width;
        this.height = height;
        _px = new Color32[width * height];
    }

    // Copies a block of the host's screen (EngineHost.SetScreen) to (destX, destY).
    public void ReadPixels(Rect source, int destX, int destY)
    {
        int sx = (int)source.x, sy = (int)source.y;
        for (int y = 0; y < (int)source.height; y++)
            for (int x = 0; x < (int)source.width; x++)
            {
                int dx = destX + x, dy = destY + y;
                if (dx < width && dy < height && dx >= 0 && dy >= 0) _px[dx + dy * width] = Screen.Pixel(sx + x, sy + y);
            }
    }

    public Color32[] GetPixels32(int miplevel = 0) { return (Color32[])_px.Clone(); }
    public void SetPixels32(Color32[] colors, int miplevel = 0) { Array.Copy(colors, _px, Math.Min(colors.Length, _px.Length)); }
    /// <summary>
    /// Does nothing here. In Unity, Apply uploads the pixel changes to the GPU. Here SetPixels32
    /// already changes what GetPixels32 returns.
    /// </summary>
    public void Apply() { }
}

// Reads files under Resources/ in the output folder, by path without extension.
public static class Resources
{
    static readonly string[] Exts = { ".xml", ".png", ".wav", ".prefab" };
    internal static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();
    static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

    public static Object Load(string path) { return Load(path, typeof(Object)); }
    public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
    public static Object Load(string path, Type systemTypeInstance)
    {
        foreach (var ext in Exts)
        {
            var file = Path.Combine(Root, path + ext);
            if (File.Exists(file))
            {
                var o = Make(file, systemTypeInstance);
                if (o != null) return o;
            }
        }
        return null;
    }

    public static T[] LoadAll<T>(string path) where T : Object
    {
        var list = new List<T>();
        var dir = Path.Combine(Root, path);
        if (Directory.Exists(dir))
        {
            var files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (var f in files)
            {
                var o = Make(f, typeof(T)) as T;
                if (o != null) list.Add(o);
            }
        }
        return list.ToArray();
    }

    // .xml -> TextAsset, .png -> Sprite or Texture2D, .wav -> AudioClip, .prefab -> a blank GameObject.
    static Object Make(string file, Type type)
    {
        Object o;
        string key = file + "|" + type.Name;
        if (_cache.TryGetValue(key, out o)) return o;
        switch (Path.GetExtension(file))
        {
            case ".xml": o = new TextAsset { text = File.ReadAllText(file) }; break;
            case ".png": o = type == typeof(Sprite) ? new Sprite() : (Object)new Texture2D(); break;
            case ".wav": o = new AudioClip(); break;
            // Unity loads the authored prefab with its components. Here a .prefab file gives a
            // blank object, so Singleton.Create finds no component on it and adds one.
            case ".prefab": o = GameObject.Asset(); break;
            default: return null;
        }
        if (!type.IsInstanceOfType(o)) return null;
        o.name = Path.GetFileNameWithoutExtension(file);
        return _cache[key] = o;
    }
}

// Kept in memory and written to one file under Application.persistentDataPath by Save (the host saves at quit).
public static class PlayerPrefs
{
    static Dictionary<string, object> _data;
    static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }
    static Dictionary<string, object> Data { get { if (_data == null) Load(); return _data; } }

    internal static void Load()
    {
        _data = new Dictionary<string, object>();
        if (!File.Exists(FilePath)) return;
        foreach (var line in File.ReadAllLines(FilePath))
        {
            var p = line.Split('\t');
            if (p.Length != 3) continue;
            var key = Uri.UnescapeDataString(p[1]);
            var val = Uri.UnescapeDataString(p[2]);
            if (p[0] == "i") _data[key] = int.Parse(val, CultureInfo.InvariantCulture);
            else if (p[0] == "f") _data[key] = float.Parse(val, CultureInfo.InvariantCulture);
            else _data[key] = val;
        }
    }

    public static void Save()
    {
        var lines = new List<string>();
        foreach (var kv in Data)
        {
            string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
            var val = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
            lines.Add(type + "\t" + Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(val));
        }
        Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
        File.WriteAllLines(FilePath, lines);
    }

    static T Get<T>(string key, T defaultValue)
    {
        object v;
        return Data.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
    }
    static void Set(string key, object value) { Data[key] = value; }

    public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
    public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
    public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
    public static void SetInt(string key, int value) { Set(key, value); }
    public static void SetFloat(string key, float value) { Set(key, value); }
    public static void SetString(string key, string value) { Set(key, value); }
}
