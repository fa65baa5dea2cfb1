/*
 * Plain data holder for one emblem's name and its transform values: position, Euler angles and
 * scale. It is not a component, so it can be created with new and filled through its properties.
 */
using UnityEngine;

public class EmblemData
{
    private string _name;
    private Vector3 _position;
    private Vector3 _eulerAngles;
    private Vector3 _scale;

    public string Name
    {
        get
        {
            return _name;
        }

        set
        {
            _name = value;
        }
    }

    public Vector3 Position
    {
        get
        {
            return _position;
        }

        set
        {
            _position = value;
        }
    }

    public Vector3 EulerAngles
    {
        get
        {
            return _eulerAngles;
        }

        set
        {
            _eulerAngles = value;
        }
    }

    public Vector3 Scale
    {
        get
        {
            return _scale;
        }

        set
        {
            _scale = value;
        }
    }
}
