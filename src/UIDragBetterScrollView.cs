using UnityEngine;
/// <summary>
/// 拖动BetterScrollView: a press or drag on this object scrolls the BetterScrollView above it.
/// </summary>
public class UIDragBetterScrollView : MonoBehaviour
{
    public BetterScrollView scrollView;

    // Items are often added before they are parented under the view, so the view is looked up when first touched.
    BetterScrollView FindScrollView()
    {
        if (scrollView == null)
        {
            scrollView = GetComponentInParent<BetterScrollView>();
        }
        return scrollView;
    }

    public void OnPress(bool _pressed)
    {
        if (FindScrollView() != null && enabled)
        {
            scrollView.Press(_pressed);
        }
    }

    public void OnDrag(Vector2 _delta)
    {
        if (FindScrollView() != null && enabled)
        {
            scrollView.Drag(_delta);
        }
    }
}
