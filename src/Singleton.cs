using UnityEngine;

/// <summary>
/// One persistent instance per type, created on first use and kept across scene loads.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                {
                    _instance = Create();
                }
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    /// <summary>
    /// Instantiates the [Prefab] prefab when Resources has it, else a bare object with the component.
    /// </summary>
    private static T Create()
    {
        GameObject go = null;
        object[] attributes = typeof(T).GetCustomAttributes(typeof(PrefabAttribute), true);
        if (attributes.Length > 0)
        {
            GameObject prefab = Resources.Load<GameObject>(((PrefabAttribute)attributes[0]).Path);
            if (prefab != null)
            {
                go = Instantiate(prefab);
            }
        }

        if (go == null)
        {
            go = new GameObject(typeof(T).Name);
        }

        T component = go.GetComponent<T>();
        if (component == null)
        {
            component = go.AddComponent<T>();
        }
        return component;
    }
}
