// Stand-in for the Unity engine's rendering, physics, audio and animation components, layers and Social (not Unity's code).
using System;
using System.Collections.Generic;

namespace UnityEngine;

#region Rendering
public class Material : Object
{
    Dictionary<string, Color> _colors = new Dictionary<string, Color>();
    public Texture mainTexture { get; set; }

    // A colour never set reads white.
    public Color GetColor(string name) { Color c; return _colors.TryGetValue(name, out c) ? c : Color.white; }
    public void SetColor(string name, Color color) { _colors[name] = color; }

    internal Material Copy()
    {
        var m = (Material)MemberwiseClone();
        m._colors = new Dictionary<string, Color>(_colors);
        return m;
    }
}

public class Renderer : Component
{
    Material _material;
    public bool enabled { get; set; } = true;
    // The renderer's own material.
    public Material material
    {
        // Unity's renderer.material gives a per-renderer copy of the shared material. Here, a
        // renderer with no material gets a new blank one named after the renderer.
        get { if (_material == null) _material = new Material { name = name }; return _material; }
    }
    internal override void Copied() { if (_material != null) _material = _material.Copy(); }
}

public class Camera : Behaviour { }
#endregion

#region Physics
[Flags]
public enum RigidbodyConstraints
{
    None = 0, FreezeAll = 126
}

public class Rigidbody : Component
{
    public RigidbodyConstraints constraints { get; set; }
    public bool isKinematic { get; set; }
}

public class Collider : Component { public bool enabled { get; set; } = true; }
public class BoxCollider : Collider { }
public class CapsuleCollider : Collider { }

// A contact with another object, as the host delivers it.
public class Collision
{
    public Collision(GameObject other)
    {
        gameObject = other;
        collider = other.GetComponent<Collider>();
    }
    public GameObject gameObject { get; }
    public Collider collider { get; }
}

public struct LayerMask
{
    public static int NameToLayer(string layerName)
    {
        // Only Default and UI are known here. A layer the project defines gives -1, whereas Unity
        // returns its index.
        switch (layerName)
        {
            case "Default": return 0;
            case "UI": return 5;
            default: return -1;
        }
    }
}
#endregion

#region Audio
public class AudioSource : Behaviour
{
    bool _paused;
    public AudioClip clip { get; set; }
    public float volume { get; set; } = 1f;
    public float pitch { get; set; } = 1f;
    public bool loop { get; set; }
    public bool ignoreListenerVolume { get; set; }
    public bool isPlaying { get; private set; }

    public void Play() { isPlaying = true; _paused = false; }
    public void Stop() { isPlaying = _paused = false; }
    public void Pause() { if (isPlaying) { isPlaying = false; _paused = true; } }
    public void UnPause() { if (_paused) { isPlaying = true; _paused = false; } }
}

public class AudioListener : Behaviour
{
    public static float volume { get; set; } = 1f;
}
#endregion

#region Animation
// Records triggers; the last trigger or played state is the current state.
public class Animator : Behaviour
{
    string _state = "";
    public List<string> Triggers = new List<string>();

    /// <summary>
    /// A trigger becomes the current state at once, so IsName matches the trigger's name right
    /// away. Unity changes state only through the controller's transitions.
    /// </summary>
    public void SetTrigger(string name) { Triggers.Add(name); _state = name; }
    public void Play(string stateName, int layer = -1) { _state = stateName; }
    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(_state); }
}

public struct AnimatorStateInfo
{
    readonly string _name;
    internal AnimatorStateInfo(string name) { _name = name; }
    public bool IsName(string name) { return name == _name; }
}

public class StateMachineBehaviour : Object
{
    public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
}
#endregion

// Achievements: no user is signed in, so every report answers false.
public static class Social
{
    public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
    {
        if (callback != null) callback(false);
    }
}
