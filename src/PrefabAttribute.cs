using System;

/// <summary>
/// Names the Resources path of the prefab that Singleton&lt;T&gt; instantiates for its type.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class PrefabAttribute : Attribute
{
    private string _path;

    public PrefabAttribute(string path)
    {
        _path = path;
    }

    public string Path
    {
        get { return _path; }
    }
}
