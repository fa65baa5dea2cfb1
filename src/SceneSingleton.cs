using UnityEngine;

/// <summary>
/// One instance per type that lives with its scene: set in Awake, cleared in OnDestroy.
/// </summary>
public class SceneSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T _instance;

    public static T Instance
    {
        get { return _instance; }
    }

    protected virtual void Awake()
    {
        _instance = this as T;
    }

    protected virtual void OnDestroy()
    {
        // A newer instance may already have replaced this one.
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
