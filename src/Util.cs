using UnityEngine;

/// <summary>
/// Helpers for instantiating prefabs and setting layers.
/// </summary>
public static class Util
{
    /// <summary>
    /// Instantiates prefab under parent with a reset local transform and the parent's layer.
    /// A null prefab throws ArgumentException, as Instantiate does.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        Transform t = go.transform;
        t.SetParent(parent.transform);
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
        return go;
    }

    /// <summary>
    /// Instantiates prefab at a world position, without a parent.
    /// </summary>
    public static GameObject AddChild(Vector3 position, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        go.transform.position = position;
        return go;
    }

    /// <summary>
    /// Puts parent and all its children on the named layer.
    /// </summary>
    public static void SetChildLayers(Transform parent, string layerName, bool includeInactive)
    {
        int layer = LayerMask.NameToLayer(layerName);
        foreach (Transform child in parent.GetComponentsInChildren<Transform>(includeInactive))
        {
            child.gameObject.layer = layer;
        }
    }
}
