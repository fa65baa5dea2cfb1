/*
 * Forwards Unity's collision enter and exit callbacks to events set in the inspector, so another
 * component such as Domino can handle the collisions of a collider on this object.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class DominoEvent : UnityEvent<Collision> {}

public class DominoCollision : MonoBehaviour
{
    public DominoEvent onDominoCollisionEnter;
    public DominoEvent onDominoCollisionExit;

    void OnCollisionEnter(Collision col)
    {
        if (onDominoCollisionEnter != null)
            onDominoCollisionEnter.Invoke(col);
    }

    void OnCollisionExit(Collision col)
    {
        if (onDominoCollisionExit != null)
            onDominoCollisionExit.Invoke(col);
    }
}
