/*
 * Unity component storing two inspector-editable strings; its Awake does nothing.
 */
using UnityEngine;

public class AtlasRecord : MonoBehaviour
{
    public string mAtlasName;
    public string mControlType;

	void Awake () {
	}
	
}
