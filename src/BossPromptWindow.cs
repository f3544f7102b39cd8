/*
 * Fades the background in over 2 seconds along the "Curver2" curve, then closes its own window.
 */
using UnityEngine;

public class BossPromptWindow : MyWindow
{
    [SerializeField]
    private UISprite mSprBk;

    protected override void OnOpenWindow()
    {
        mSprBk.alpha = 0;
        Curve.StartCurve(gameObject, "Curver2", 0, 1, 2f, (float v) =>
        {
            mSprBk.alpha = v;
        }, () => {
            // 最后Close
            UIManager.Instance.CloseWindow<BossPromptWindow>();
        }, 0);
    }
}
