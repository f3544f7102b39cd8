/*
 * Forwards Unity's trigger enter, stay and exit messages for this object's collider to assignable
 * delegates, so other code can react without its own MonoBehaviour; an unassigned delegate makes
 * the message a no-op.
 */
using UnityEngine;

public class TriggerEvent : MonoBehaviour {
    public System.Action<Collider> onTriggerEnter;
    public System.Action<Collider> onTriggerStay;
    public System.Action<Collider> onTriggerExit;


    void OnTriggerEnter(Collider other)
    {
        if (onTriggerEnter != null)
        {
            onTriggerEnter(other);
        }
    }
    void OnTriggerStay(Collider other)
    {
        if (onTriggerStay != null)
        {
            onTriggerStay(other);
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (onTriggerExit != null)
        {
            onTriggerExit(other);
        }
    }
}
