/*
 * Forwards Unity's collision enter, stay and exit messages on this GameObject to optional
 * delegates. Other code can react to collisions by assigning a handler instead of writing its own
 * MonoBehaviour. An unset delegate is skipped.
 */
using UnityEngine;
using System;

public class CollisionEvent : MonoBehaviour
{
    public Action<Collision> onCollisionEnter;
    public Action<Collision> onCollisionStay;
    public Action<Collision> onCollisionExit;

    void OnCollisionEnter(Collision collision)
    {
        if (onCollisionEnter != null)
        {
            onCollisionEnter(collision);
        }
    }

    void OnCollisionExit(Collision collision)
    {
        if (onCollisionExit != null)
        {
            onCollisionExit(collision);
        }
    }

    void OnCollisionStay(Collision collision)
    {
        if (onCollisionStay != null)
        {
            onCollisionStay(collision);
        }
    }
}
