/*
 * Moves a speech label to a world position and sets its text.
 */
using UnityEngine;

public class SpeakText : UIHeadBase {
    public UILabel label;

    public void Play(Vector3 _start,string text){
        transform.position = _start;
        label.text = text;
    }
}
