/*
 * Shows or hides four arrow transforms depending on whether the scroll view's content extends past
 * the panel's clip region in the scroll direction. The check runs once at Start and again after
 * each drag ends, and the arrows for the other axis are always hidden.
 */
using UnityEngine;

public class UIScrollArrow : MonoBehaviour
{
    //方向
    public Transform up;
    public Transform down;
    public Transform left;
    public Transform right;

    BetterScrollView mScrollView;
    UIPanel mPanel;


    void Start()
    {
        mScrollView = GetComponent<BetterScrollView>();
        mPanel = GetComponent<UIPanel>();

        // Subscribing here and unsubscribing in OnDestroy keeps the handler from outliving the
        // component.
        if (mScrollView != null) mScrollView.onDragFinished += OnDragFinished;

        OnDragFinished();
    }

    void Update()
    {

    }

    void OnDestroy()
    {
        if (mScrollView != null) mScrollView.onDragFinished -= OnDragFinished;
    }

    void OnDragFinished()
    {
        if (mScrollView == null) return;
        BetterScrollView.Movement type = mScrollView.movement;
        if (type == BetterScrollView.Movement.Horizontal)
        {
            if( up != null ) Utils.SetActive(up, false);
            if( down != null ) Utils.SetActive(down, false);

            Vector4 v = mPanel.finalClipRegion;
            Bounds b = mScrollView.bounds;
            // The clip region holds the centre and then the size, so ofs is half its width; a zero
            // width falls back to the screen width.
            float ofs = v.z * 0.5f;
            if (ofs == 0f) ofs = Screen.width;

            // left shows when content reaches past the clip region's left edge, and right when it
            // reaches past the right edge.
            if (left != null) Utils.SetActive(left, (b.min.x < v.x - ofs));
            if (right != null) Utils.SetActive(right, (b.max.x > v.x + ofs));
        }
        else if (type == BetterScrollView.Movement.Vertical)
        {
            if (left != null) Utils.SetActive(left, false);
            if (right != null) Utils.SetActive(right, false);

            Vector4 v = mPanel.finalClipRegion;
            Bounds b = mScrollView.bounds;
            float ofs = v.w * 0.5f;
            if (ofs == 0f) ofs = Screen.height;

            // Vertically, up shows when content rises above the clip's top edge, and down when it
            // drops below the bottom edge.
            if (up != null) Utils.SetActive(up, (b.max.y > v.y + ofs));
            if (down != null) Utils.SetActive(down, (b.min.y < v.y - ofs));
        }
    }
}
