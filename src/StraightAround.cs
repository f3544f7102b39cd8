/*
 * Moves this object around the edge of a target widget's rectangle at a steady speed: up the left
 * side, along the top, down the right side and back along the bottom. SetTarget takes the widget
 * bounds from NGUI, converts the corners into the target's local space and starts at the
 * bottom-left corner. Update advances along one edge per frame and maps the point back to world
 * space. ExecuteInEditMode makes it run in the editor as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StraightAround : MonoBehaviour
{
    /// <summary>
    /// Distance per second, in the target's local units.
    /// </summary>
    public float Speed = 200f;
    public Transform mTarget;//目标UI
    private Vector3 leftBottom;
    private Vector3 rightTop;
    private Vector3 currentPoint;
    private Vector3 targetPos;
    void Start()
    {

    }

    public void SetTarget(Transform target)
    {
        mTarget = target;
        var bounds = NGUIMath.CalculateAbsoluteWidgetBounds(target);
        leftBottom = target.InverseTransformPoint(bounds.min);
        rightTop = target.InverseTransformPoint(bounds.max);

        currentPoint = leftBottom;
        targetPos = target.position;
    }

    void Update()
    {
        if (mTarget != null && mTarget.gameObject.activeInHierarchy)
        {
            // A moved target has its bounds read again, which also restarts the loop from the
            // bottom-left corner.
            if (targetPos != mTarget.position)
            {
                SetTarget(mTarget);
            }

            // The exact equality tests hold because every step clamps to the corner value.
            // Example: with corners (-50,-20) and (50,20), y climbs from -20 and is clamped to 20,
            // after which the top-edge branch takes over.
            if (currentPoint.x == leftBottom.x && currentPoint.y!=rightTop.y)
            {
                currentPoint.y += Speed * Time.deltaTime;
                if (currentPoint.y > rightTop.y)
                {
                    currentPoint.y = rightTop.y;
                }
            }
            else if (currentPoint.y == rightTop.y && currentPoint.x != rightTop.x)
            {
                currentPoint.x += Speed * Time.deltaTime;
                if (currentPoint.x > rightTop.x)
                {
                    currentPoint.x = rightTop.x;
                }
            }
            else if (currentPoint.x == rightTop.x && currentPoint.y != leftBottom.y)
            {
                currentPoint.y -= Speed * Time.deltaTime;
                if (currentPoint.y < leftBottom.y)
                {
                    currentPoint.y = leftBottom.y;
                }
            }
            else 
            {
                // Runs along the bottom edge leftward, and also handles any point that matches
                // none of the edges above.
                currentPoint.x -= Speed * Time.deltaTime;
                if (currentPoint.x < leftBottom.x)
                {
                    currentPoint.x = leftBottom.x;
                }
            }
            transform.position = mTarget.TransformPoint(currentPoint);
        }
    }
}
