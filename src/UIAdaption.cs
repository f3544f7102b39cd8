/*
 * Sets the NGUI UIRoot on this object to constrained scaling and picks whether it fits height or
 * width from the screen aspect ratio, then broadcasts UpdateAnchors so anchored widgets follow. It
 * runs from Awake (one frame late), OnEnable, Reset, each screen resize and, in the editor outside
 * play mode, every Update. The handler added to UICamera.onScreenResize in Awake is removed in
 * OnDestroy.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIAdaption : MonoBehaviour {
    private UIRoot mRoot;

    private float iphone5Aspect = 1.775f;
    private float iphone4Aspect = 960.0f / 640.0f;
    private float ipadAspect = 1.333f;

    void Awake()
    {
        mRoot = GetComponent<UIRoot>();
        UICamera.onScreenResize += ScreenSizeChanged;
        // The fit flags and manual sizes set in UpdateAdaption are the values NGUI's constrained
        // style reads.
        mRoot.scalingStyle = UIRoot.Scaling.Constrained;

        var vFramesTimer = new FramesTimer();
        //导航器等界面是动态加载上的，为防止界面错位，延时一帧调用
        StartCoroutine(FramesTimer.Start(vFramesTimer, null, new FramesTimer.WaitForFrames(1), () =>
        {
            UIRoot.Broadcast("UpdateAnchors");

            UpdateAdaption();
        }));
    }

	void Start () 
    {
        
	}

    void OnEnable()
    {
        UpdateAdaption();
    }

    void Reset()
    {
        UpdateAdaption();
    }

    void OnDestroy()
    {
        UICamera.onScreenResize -= ScreenSizeChanged;
    }

    public void Update()
    {
        if (Application.isEditor && !Application.isPlaying)
        {
            UpdateAdaption();
        }
    }

	void UpdateAdaption () 
    {
        // Fetched here in case Awake has not set it yet.
        if(mRoot == null)
            mRoot = GetComponent<UIRoot>();

        Vector2 vScreen = NGUITools.screenSize;
        float aspect = vScreen.x / vScreen.y;
        // Example: 1920 by 1080 gives 1.78, which is above 1.5, so height is fitted at 720. A
        // ratio below 1.3 also fits height.
        if (aspect > iphone4Aspect || vScreen.x / vScreen.y < 1.3f)
        {
            mRoot.fitHeight = true;
            mRoot.fitWidth = false;

            mRoot.manualHeight = 720;
        }
        else if (vScreen.x/vScreen.y == iphone4Aspect)
        {
            // An exact ratio of 1.5, as with 960 by 640, fits neither side and uses 1080 by 720.
            mRoot.fitHeight = false;
            mRoot.fitWidth = false;

            mRoot.manualHeight = 720;
            mRoot.manualWidth = 1080;
        }
        else if (vScreen.x / vScreen.y < iphone4Aspect || vScreen.x / vScreen.y > 1.8f)
        {
            // Ratios from 1.3 up to just below 1.5, such as 1.4, fit width at 1080.
            mRoot.fitHeight = false;
            mRoot.fitWidth = true;

            mRoot.manualWidth = 1080;
        }
	}

    /// <summary>
    /// 屏幕感知到变化
    /// </summary>
    private void ScreenSizeChanged()
    {
        UpdateAdaption();

        // StartCoroutine needs an active object, so the delayed anchor broadcast only runs while
        // this object is active.
        if (gameObject.activeSelf)
        {
            var vFramesTimer = new FramesTimer();
            StartCoroutine(FramesTimer.Start(vFramesTimer, null, new FramesTimer.WaitForFrames(1), () =>
            {
                UIRoot.Broadcast("UpdateAnchors");
            }));
        }
    }
}
