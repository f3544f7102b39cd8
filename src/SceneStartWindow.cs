/*
 * Shows a scene title over a background, fading both from 0 to 1 along the "Curver2" curve over 2
 * s, then closes itself when the curve ends. OpenWin is the entry point, and null or empty text
 * opens nothing.
 */
using UnityEngine;

public class SceneStartWindow : MyWindow
{
    [SerializeField]
    private UILabel mLabName;
    [SerializeField]
    private UISprite mSprBk;

    private long curveId;

    protected override void OnInitWindow()
    {
        mbGuideLayerWnd = true;
        curveId = Curve.GenerInstanceID();
    }

    protected override void OnOpenWindow()
    {
        // Both elements start fully transparent so nothing shows before StartCurve begins the
        // fade.
        mLabName.alpha = 0;
        mSprBk.alpha = 0;
    }

    public void StartCurve()
    {
        // The curve is started with this window's gameObject and a curve id created once in
        // OnInitWindow.
        Curve.StartCurve(gameObject, curveId, "Curver2", 0f, 1f, 2f, (float v) =>
        {//动画展示的时候持续更新透明度
            mLabName.alpha = v;
            mSprBk.alpha = v;
        }, () =>
        {//动画结束
            UIManager.Instance.CloseWindow<SceneStartWindow>();
        });
    }

    public static void OpenWin(string _text)
    {
        if (!string.IsNullOrEmpty(_text))
        {
            SceneStartWindow win = UIManager.Instance.OpenWindow<SceneStartWindow>();
            win.mLabName.text = _text;
            win.StartCurve();
        }
    }
}
