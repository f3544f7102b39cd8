using UnityEngine;
/// <summary>
/// 拖动聊天列表: a press or drag on this object (or forwarded by UIGroup) scrolls the chat UIScrollView.
/// </summary>
public class UIDragChatScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    public void OnPress(bool _pressed)
    {
        if (scrollView == null)
        {
            scrollView = GetComponentInParent<UIScrollView>();
        }
        if (scrollView != null && enabled)
        {
            scrollView.Press(_pressed);
        }
    }

    public void OnDrag(Vector2 _delta)
    {
        if (scrollView != null && enabled)
        {
            scrollView.Drag();
        }
    }
}
