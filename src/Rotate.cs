using UnityEngine;
/// <summary>
/// 简单旋转自转
/// </summary>
public class Rotate : MonoBehaviour {
    /// <summary>
    /// 旋转速度
    /// </summary>
    public float speed = -500f;

    public bool autoRotate = false;

    bool isActive = false;

    private Transform trans;
    void Start() {
        trans = transform;
    }

    // Update is called once per frame
    void Update() {
        if (autoRotate) {
            // autoRotate spins without isActive; speed is degrees per second about local z,
            // negative being clockwise.
            trans.Rotate(0, 0, speed * Time.deltaTime, Space.Self);
        } else if (isActive) {
            trans.Rotate(0, 0, speed * Time.deltaTime, Space.Self);
        }

    }
}
