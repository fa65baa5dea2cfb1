// Stand-in for the Unity engine's Behaviour, MonoBehaviour, script messages, coroutines and Invoke (not Unity's code).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public sealed class SerializeField : Attribute { }

/// <summary>
/// The header text is ignored here, while Unity keeps it in the attribute's header field.
/// </summary>
public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RequireComponent : Attribute
{
    internal Type[] _types;
    public RequireComponent(Type requiredComponent, Type requiredComponent2 = null, Type requiredComponent3 = null)
    {
        _types = new[] { requiredComponent, requiredComponent2, requiredComponent3 };
    }
}

public class Behaviour : Component
{
    internal bool _enabled = true, _awoken, _started;

    public bool enabled
    {
        get { return _enabled; }
        set
        {
            if (_enabled == value) return;
            _enabled = value;
            if (_awoken && this is MonoBehaviour && gameObject.activeInHierarchy) World.Call(this, value ? "OnEnable" : "OnDisable");
        }
    }
    public bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy; } }

    internal override void Copied() { _awoken = _started = false; }
}

public class MonoBehaviour : Behaviour
{
    // Invoked methods fire on scaled time, even while the object is inactive.
    public void Invoke(string methodName, float time)
    {
        World.Invokes.Add(new World.Timed { Target = this, Name = methodName, Due = Time._time + time });
    }
    public void CancelInvoke(string methodName) { World.Invokes.RemoveAll(p => ReferenceEquals(p.Target, this) && p.Name == methodName); }

    // Runs to the first yield at once; nothing runs on an inactive object.
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        if (_destroyed || !gameObject.activeInHierarchy)
        {
            Debug.LogError("No coroutine runs on '" + name + "': its object is inactive.");
            return null;
        }
        var c = new Coroutine { _owner = this, _routine = routine };
        World.Routines.Add(c);
        World.Step(c);
        return c;
    }
    public void StopAllCoroutines() { World.StopAll(this); }
}

public class YieldInstruction { }

public sealed class WaitForSeconds : YieldInstruction
{
    internal float _seconds;
    public WaitForSeconds(float seconds) { _seconds = seconds; }
}

public sealed class WaitForEndOfFrame : YieldInstruction { }

public sealed class Coroutine : YieldInstruction
{
    internal MonoBehaviour _owner;
    internal IEnumerator _routine;
    internal Coroutine _waiter, _child;
    internal int _mode, _frame;   // mode 0: next frame, 1: until a time, 2: end of frame
    internal double _until;
    internal bool _done;
}

// The engine's world: scene objects, messages, activation, destruction, coroutines and invokes.
internal static class World
{
    internal class Timed { internal Object Target; internal string Name; internal double Due; }

    internal static readonly List<GameObject> Objects = new List<GameObject>();
    internal static readonly List<Coroutine> Routines = new List<Coroutine>();
    internal static readonly List<Timed> Invokes = new List<Timed>();
    internal static readonly List<Timed> Destroys = new List<Timed>();
    internal static bool InFrame;
    static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

    // A message is found by name on the most derived type first, private or not.
    internal static MethodInfo Find(Type type, string name)
    {
        MethodInfo m;
        if (_methods.TryGetValue((type, name), out m)) return m;
        for (var t = type; m == null && t != typeof(Component); t = t.BaseType)
            foreach (var x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (x.Name == name && x.GetParameters().Length < 2 && !x.ContainsGenericParameters) { m = x; break; }
        return _methods[(type, name)] = m;
    }

    internal static object Call(Component c, string name, object arg = null)
    {
        var m = Find(c.GetType(), name);
        if (m == null) return null;
        var r = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
        // Any message method returning IEnumerator is started as a coroutine here, Awake and
        // Update included. Unity does that only for messages such as Start and the collision ones,
        // and reports an error for an Update written as a coroutine.
        if (r is IEnumerator && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine((IEnumerator)r);
        return r;
    }

    // Unity's serializer defaults for null public and [SerializeField] fields.
    internal static void Defaults(Component c)
    {
        for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.GetValue(c) != null) continue;
                var ft = f.FieldType;
                object v = null;
                if (ft == typeof(string)) v = "";
                else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                else if (ft.IsClass && !ft.IsAbstract && !ft.IsGenericType && ft.IsDefined(typeof(SerializableAttribute), false)
                    && ft.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(ft)
                    && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                    v = Activator.CreateInstance(ft);
                if (v != null) f.SetValue(c, v);
            }
    }

    // go's activeInHierarchy has just become `on`: Awake (once) and OnEnable, or OnDisable, down the tree.
    internal static void Activate(GameObject go, bool on)
    {
        foreach (var c in go._comps.ToArray())
        {
            var b = c as MonoBehaviour;
            if (b == null || b._destroyed) continue;
            if (go.activeInHierarchy != on) return;
            if (on)
            {
                if (!b._awoken) { b._awoken = true; Call(b, "Awake"); }
                if (b._enabled && !b._destroyed && go.activeInHierarchy) Call(b, "OnEnable");
            }
            else
            {
                StopAll(b);
                if (b._awoken && b._enabled) Call(b, "OnDisable");
            }
        }
        foreach (var t in go.transform._children.ToArray())
            if (t.gameObject._active && !t.gameObject._destroyed) Activate(t.gameObject, on);
    }

    internal static void Kill(Object o)
    {
        // Destroying a Transform is silently skipped here, whereas Unity logs an error for it.
        if (o == null || o is Transform) return;
        var go = o as GameObject;
        if (go != null)
        {
            if (go._dying) return;
            bool was = go.activeInHierarchy;
            go._dying = true;
            if (was) Activate(go, false);
            Bury(go);
            var p = go.transform._parent;
            if (p != null) p._children.Remove(go.transform);
            return;
        }
        var b = o as MonoBehaviour;
        if (b != null)
        {
            Forget(b);
            if (b._awoken && b._enabled && b.gameObject.activeInHierarchy) Call(b, "OnDisable");
            if (b._awoken) Call(b, "OnDestroy");
        }
        var c = o as Component;
        if (c != null) c.gameObject._comps.Remove(c);
        o._destroyed = true;
    }

    static void Bury(GameObject go)
    {
        go._dying = true;
        foreach (var t in go.transform._children.ToArray()) Bury(t.gameObject);
        foreach (var c in go._comps.ToArray())
        {
            var b = c as MonoBehaviour;
            if (b != null) { Forget(b); if (b._awoken) Call(b, "OnDestroy"); }
            c._destroyed = true;
        }
        go._destroyed = true;
        Objects.Remove(go);
    }

    static void Forget(MonoBehaviour b)
    {
        StopAll(b);
        Invokes.RemoveAll(p => ReferenceEquals(p.Target, b));
    }

    internal static void StopAll(MonoBehaviour b)
    {
        foreach (var c in Routines.ToArray()) if (ReferenceEquals(c._owner, b)) End(c);
    }

    internal static void End(Coroutine c)
    {
        c._done = true;
        Routines.Remove(c);
    }

    internal static void Step(Coroutine c)
    {
        c._frame = Time.frameCount;
        bool more;
        try { more = c._routine.MoveNext(); }
        catch { End(c); throw; }
        if (!more)
        {
            End(c);
            var w = c._waiter;
            if (w != null && !w._done) { w._child = null; Step(w); }
            return;
        }
        var y = c._routine.Current;
        c._mode = 0;
        if (y is WaitForSeconds) { c._mode = 1; c._until = Time._time + ((WaitForSeconds)y)._seconds; }
        else if (y is WaitForEndOfFrame) c._mode = 2;
        else
        {
            var child = y is IEnumerator ? c._owner.StartCoroutine((IEnumerator)y) : y as Coroutine;
            if (child != null && !child._done) { child._waiter = c; c._child = child; }
        }
    }

    internal static void RunRoutines(bool endOfFrame)
    {
        foreach (var c in Routines.ToArray())
        {
            if (c._done || c._child != null) continue;
            if (endOfFrame ? c._mode == 2 : c._mode != 2 && c._frame < Time.frameCount && (c._mode == 0 || Time._time >= c._until))
                Step(c);
        }
    }

    internal static void RunInvokes()
    {
        foreach (var p in Invokes.Where(p => p.Due <= Time._time).OrderBy(p => p.Due).ToList())
            if (Invokes.Remove(p) && !p.Target._destroyed) Call((Component)p.Target, p.Name);
    }

    internal static void RunDestroys()
    {
        foreach (var p in Destroys.ToArray())
            if (p.Due <= Time._time) { Destroys.Remove(p); Kill(p.Target); }
    }

    // Scripts of active objects, in creation order.
    internal static List<MonoBehaviour> Scripts()
    {
        var list = new List<MonoBehaviour>();
        foreach (var go in Objects.ToArray())
            if (go.activeInHierarchy)
                foreach (var c in go._comps) if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
        return list;
    }

    internal static void Each(string message)
    {
        foreach (var b in Scripts())
            if (b._started && b._enabled && !b._destroyed && b.gameObject.activeInHierarchy) Call(b, message);
    }
}
