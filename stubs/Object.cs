// Stand-in for the Unity engine's Object, GameObject, Component and Transform (not Unity's code).
using System;
using System.Collections;
using System.Collections.Generic;

#pragma warning disable 660, 661
namespace UnityEngine;

public class Object
{
    string _name;
    internal bool _destroyed;
    public virtual string name { get { return _name; } set { _name = value; } }

    // Unity's "fake null": a destroyed object compares equal to null.
    static bool Dead(Object o) { return (object)o == null || o._destroyed; }
    public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
    public static bool operator !=(Object a, Object b) { return !(a == b); }
    public static implicit operator bool(Object o) { return !Dead(o); }
    public override string ToString() { return name + " (" + GetType().Name + ")"; }

    // Takes effect at the end of the current frame (at once outside a frame), or after t seconds.
    public static void Destroy(Object obj, float t = 0f)
    {
        if (Dead(obj)) return;
        if (t <= 0f && !World.InFrame) World.Kill(obj);
        else World.Destroys.Add(new World.Timed { Target = obj, Due = Time._time + t });
    }

    public static void DontDestroyOnLoad(Object target)
    {
        var t = target is Component ? ((Component)target).transform : ((GameObject)target).transform;
        while (t._parent != null) t = t._parent;
        t.gameObject._keep = true;
    }

    // Clones a GameObject hierarchy, components copied shallowly (for a component, returns its copy).
    public static T Instantiate<T>(T original) where T : Object
    {
        if (Dead(original)) throw new ArgumentException("Instantiate was given no object: it is null or destroyed.");
        var comp = original as Component;
        var go = comp != null ? comp.gameObject : (GameObject)(Object)original;
        var copy = go.CloneTree(null);
        copy.name = go.name + "(Clone)";
        if (copy.activeInHierarchy) World.Activate(copy, true);
        return comp != null ? (T)(object)copy._comps[go._comps.IndexOf(comp)] : (T)(object)copy;
    }

    public static T FindObjectOfType<T>() where T : Object
    {
        foreach (var go in World.Objects.ToArray())
            if (go.activeInHierarchy)
                foreach (var c in go._comps) if (c is T) return (T)(object)c;
        return null;
    }
}

public sealed class GameObject : Object
{
    internal List<Component> _comps = new List<Component>();
    internal bool _active = true, _asset, _keep, _dying;

    public GameObject(string name, params Type[] components)
    {
        this.name = name;
        _comps.Add(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
        _comps[0].gameObject = this;
        World.Objects.Add(this);
        foreach (var t in components) AddComponent(t);
    }

    // A blank asset (a loaded prefab): not in the scene, never active in hierarchy.
    internal static GameObject Asset()
    {
        var g = new GameObject("");
        World.Objects.Remove(g);
        g._asset = true;
        return g;
    }

    public Transform transform { get { return (Transform)_comps[0]; } }
    public string tag { get; set; } = "Untagged";
    public int layer { get; set; }
    public bool activeSelf { get { return _active; } }
    public bool activeInHierarchy
    {
        get
        {
            var p = transform._parent;
            return !_asset && !_dying && !_destroyed && _active && (p == null || p.gameObject.activeInHierarchy);
        }
    }

    public void SetActive(bool value)
    {
        if (_active == value) return;
        bool was = activeInHierarchy;
        _active = value;
        if (was != activeInHierarchy) World.Activate(this, !was);
    }

    public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
    // Honours [RequireComponent], applies serializer defaults, then Awake and OnEnable if active.
    public Component AddComponent(Type type)
    {
        if (typeof(Transform).IsAssignableFrom(type))
        {
            if (type == typeof(RectTransform) && !(transform is RectTransform))
            {
                var rt = new RectTransform { gameObject = this };
                rt.CopyFrom(transform);
                _comps[0] = rt;
            }
            return transform;
        }
        foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            foreach (var t in r._types)
                if (t != null && GetComponent(t) == null) AddComponent(t);
        var c = (Component)Activator.CreateInstance(type, true);
        c.gameObject = this;
        World.Defaults(c);
        _comps.Add(c);
        var b = c as MonoBehaviour;
        if (b != null && activeInHierarchy)
        {
            b._awoken = true;
            World.Call(b, "Awake");
            if (b._enabled && !b._destroyed && activeInHierarchy) World.Call(b, "OnEnable");
        }
        return c;
    }

    public T GetComponent<T>()
    {
        foreach (var c in _comps) if (c is T) return (T)(object)c;
        return default(T);
    }
    public Component GetComponent(Type type)
    {
        foreach (var c in _comps) if (type.IsInstanceOfType(c)) return c;
        return null;
    }

    public T GetComponentInChildren<T>(bool includeInactive = false)
    {
        var all = GetComponentsInChildren<T>(includeInactive);
        return all.Length > 0 ? all[0] : default(T);
    }
    public T[] GetComponentsInChildren<T>(bool includeInactive = false)
    {
        var list = new List<T>();
        Collect(list, includeInactive);
        return list.ToArray();
    }
    void Collect<T>(List<T> list, bool includeInactive)
    {
        if (!includeInactive && !activeInHierarchy) return;
        foreach (var c in _comps) if (c is T) list.Add((T)(object)c);
        foreach (var t in transform._children) t.gameObject.Collect(list, includeInactive);
    }

    // Calls the named method (private too) on every script of this object.
    public void SendMessage(string methodName, object value = null)
    {
        if (!activeInHierarchy) return;
        foreach (var c in _comps.ToArray())
            if (c is MonoBehaviour && !c._destroyed) World.Call(c, methodName, value);
    }

    public static GameObject Find(string name)
    {
        // An exact name match only; Unity's GameObject.Find also reads a name containing '/' as a
        // hierarchy path, which this stub does not.
        foreach (var go in World.Objects) if (go.name == name && go.activeInHierarchy) return go;
        return null;
    }

    internal GameObject CloneTree(Transform parent)
    {
        var g = (GameObject)MemberwiseClone();
        g._comps = new List<Component>();
        g._asset = g._keep = g._dying = false;
        World.Objects.Add(g);
        // MemberwiseClone leaves a copied component pointing at the original's referenced objects
        // and sharing its lists, whereas Unity's Instantiate remaps references inside the cloned
        // hierarchy to the clones.
        foreach (var c in _comps) g._comps.Add(c.CloneFor(g));
        g.transform._parent = parent;
        if (parent != null) parent._children.Add(g.transform);
        foreach (var t in transform._children) t.gameObject.CloneTree(g.transform);
        return g;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform { get { return gameObject.transform; } }
    /// <summary>
    /// Only the getter is overridden, so setting a component's name writes a field this getter
    /// never reads; in Unity it renames the GameObject.
    /// </summary>
    public override string name { get { return gameObject.name; } }
    public string tag { get { return gameObject.tag; } }
    public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }

    internal Component CloneFor(GameObject g)
    {
        var k = (Component)MemberwiseClone();
        k.gameObject = g;
        k.Copied();
        return k;
    }
    internal virtual void Copied() { }
}

// Positions compose by translation only; eulerAngles (kept in 0..360) and rotation are the object's own.
public class Transform : Component, IEnumerable
{
    internal Transform _parent;
    internal List<Transform> _children = new List<Transform>();
    Vector3 _pos, _euler, _scale = Vector3.one;

    public Vector3 localPosition { get { return _pos; } set { _pos = value; } }
    public Vector3 position
    {
        get { return _parent == null ? _pos : _parent.position + _pos; }
        set { _pos = _parent == null ? value : value - _parent.position; }
    }
    public Vector3 eulerAngles { get { return _euler; } set { _euler = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); } }
    public Quaternion rotation { get { return Quaternion.Euler(_euler); } set { eulerAngles = value.eulerAngles; } }
    public Quaternion localRotation { get { return rotation; } set { rotation = value; } }
    public Vector3 localScale { get { return _scale; } set { _scale = value; } }
    public Transform parent { get { return _parent; } }
    public IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }

    // Direct child by name.
    public Transform FindChild(string name)
    {
        // A name with '/' is matched literally here, unlike Unity, where it is followed as a path
        // of child names.
        foreach (var c in _children) if (c.name == name) return c;
        return null;
    }

    public void SetParent(Transform parent, bool worldPositionStays = true)
    {
        var go = gameObject;
        bool was = go.activeInHierarchy;
        var world = position;
        if (_parent != null) _parent._children.Remove(this);
        _parent = parent;
        if (parent != null) parent._children.Add(this);
        if (worldPositionStays) position = world;
        if (was != go.activeInHierarchy) World.Activate(go, !was);
    }

    internal void CopyFrom(Transform t)
    {
        _pos = t._pos; _euler = t._euler; _scale = t._scale; _parent = t._parent; _children = t._children;
        if (_parent != null) _parent._children[_parent._children.IndexOf(t)] = this;
        foreach (var c in _children) c._parent = this;
    }
    internal override void Copied() { _children = new List<Transform>(); }

    static float Wrap(float a)
    {
        a %= 360f;
        if (a < 0f) a += 360f;
        return a >= 360f ? 0f : a;
    }
}

public sealed class RectTransform : Transform
{
    /// <summary>
    /// Stored values only: setting them moves or resizes nothing, whereas in Unity anchoredPosition
    /// is tied to the transform's position.
    /// </summary>
    public Vector2 anchoredPosition { get; set; }
    public Vector2 sizeDelta { get; set; }
}
