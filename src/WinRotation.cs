/*
 * Sets local rotation to rotationDir degrees per second times elapsed time, so (0,0,90) gives 180°
 * on z at 2 s.
 */
using UnityEngine;

/// <summary>
/// Win加载页面图标动画类)
/// </summary>
[ExecuteInEditMode]
public class WinRotation : MonoBehaviour {
    public Vector3 rotationDir;
    private Transform mTran;

    void Start () {
        mTran = transform;
	}
	
	void Update () {
        if (mTran != null)
        {
            mTran.localRotation = Quaternion.Euler(rotationDir * Time.time);
        }
	}
}
