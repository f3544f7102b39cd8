/*
 * Shows a URL, passed as the window's first parameter, in a UniWebView placed over the screen area
 * of webRectItem.
 */
using UnityEngine;
/// <summary>
/// web窗口
/// </summary>
public class WebWindow : MyWindow
{
    public UIRect webRectItem;
    UniWebView webView;
    string mWebUrl;

    protected override System.Collections.Generic.List<object> OnGetWndParamList()
    {
        return new System.Collections.Generic.List<object>() { mWebUrl};
    }

    protected override void OnSetWndParamList(System.Collections.Generic.List<object> _params)
    {
        mWebUrl = (string)_params[0];
    }

    protected override void OnOpenWindow()
    {
        base.OnOpenWindow();

        if (webView == null)
        {
            GameObject webGo = new GameObject("UniWebView");
            webView = webGo.AddComponent<UniWebView>();
        }
        Vector3[] webRectCorners = webRectItem.worldCorners;
        Vector2[] localCorners = new Vector2[4];
        for (int i = 0; i < 4; i++)
        {
            localCorners[i] = UICamera.currentCamera.WorldToScreenPoint(webRectCorners[i]);
        }
        float w = localCorners[2].x - localCorners[0].x;
        float h = localCorners[2].y - localCorners[0].y;
        // Corners are projected to screen pixels with a bottom-left origin, while the frame is
        // laid out from the top. With screen height 1000, a bottom edge at 200 and h of 300, the
        // frame starts 500 from the top.
        webView.Frame = new Rect(localCorners[0].x, Screen.height - localCorners[0].y - h, w, h);
        webView.Load(mWebUrl);
        webView.Show();
    }

    protected override void OnCloseWindow()
    {
        base.OnCloseWindow();
        if (webView != null)
        {
            webView.Hide();
            // After the GameObject is destroyed, the webView field compares equal to null in
            // Unity, so the next opening creates a fresh view.
            Destroy(webView.gameObject);
        }
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<WebWindow>();
    }
}
