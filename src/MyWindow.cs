/*
 * Base component for a UI window made of UIPanel children, with open/close flow, panel depth and
 * event registration shared by derived windows. Awake collects the panels, sorts them by depth,
 * makes the window transparent and runs OnInitWindow. OpenWindow and CloseWindow move the window
 * into view or far along z, start the tweens through tweenControl, advance openState and fire
 * actionOpen or actionClose. The first open defers alpha and the open hooks to the next Update,
 * while later opens run the hooks at once. Event registration follows open and close through a
 * flag, so OnRegisterEvent and OnUnRegisterEvent pair up.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MyWindow : MonoBehaviour  {

    /// <summary>
    /// Serialized with the object but kept out of the Inspector.
    /// </summary>
    [SerializeField, HideInInspector]
    public UITweenRunControl tweenControl = new UITweenRunControl();

    /// <summary>
    /// A fresh open goes Opening then Opened when the tween ends; a recovery or reopen while open
    /// jumps to Opened; close goes Closeing then Closed.
    /// </summary>
    [HideInInspector]
    public GuiOpenState openState = GuiOpenState.Closed;

    /// <summary>
    /// 窗口Action
    /// </summary>
    public Action<MyWindow> actionOpen;
    /// <summary>
    /// actionClose fires at the end of CloseWindow after the close tween starts; actionOpen fires
    /// at the end of TryOpenWindow on every open, even when the first open's hooks wait for Update.
    /// </summary>
    public Action<MyWindow> actionClose;
    /// <summary>
    /// 窗口名字
    /// </summary>
    public string wndName {
        // Uses the runtime type, so each derived window reports its own class name.
        get { return this.GetType().ToString(); }
    }
    protected bool mHasOpen = false;                // 是否打开窗口
    protected bool mbIndependent = false;           // 独立的
    protected bool mbLimitRecord = false;           // 限制记录
    protected bool mbFullScreen = false;            // 全屏的
    protected bool mbCloseCamera = false;           // 是否关闭相机
    protected bool mbLockDepth = false;             // 锁定深度
    protected bool mbGuideLayerWnd  = false;        // 引导层级窗口
    /// <summary>
    /// Incremented on every OpenWindow and never reset here.
    /// </summary>
    protected int mOpenCount = 0;                  // 打开记录
    // 窗口打开状态
    public bool hasOpen {
        get { return mHasOpen; }
    }
    /// <summary>
    /// 是否为独立窗口(可与任意窗口显示)
    /// </summary>
    public bool IsIndependent {
        get { return mbIndependent; }
    }
    /// <summary>
    ///  是否限制记录(每次打开此界面回调上一个窗口的返回函数,自身不会暂存)
    /// </summary>
    public bool IsLimitRecord {
        get { return mbLimitRecord; }
    }
    /// <summary>
    /// 是否为全屏激活窗口
    /// </summary>
    public bool IsFullScreen {
        get { return mbFullScreen; }
    }
    /// <summary>
    /// 是否为关闭相机窗口
    /// </summary>
    public bool IsCloseCamera {
        get { return mbCloseCamera; }
    }
    /// <summary>
    /// 是否为锁定Depth窗口（True表示窗口深度由自己设定）
    /// </summary>
    public bool IsLockDepth {
        get { return mbLockDepth; }
    }
    /// <summary>
    /// 是否为引导层级窗口
    /// </summary>
    public bool guideLayerWnd {
        get { return mbGuideLayerWnd; }
    }

    /// <summary>
    /// 是否第一次打开
    /// </summary>
    public bool IsFirstOpen {
        // OpenWindow increments the count before the hooks run, so it reads 1 (true) during the
        // first open and 2 (false) during the second.
        get { return mOpenCount <= 1; }
    }
    // 索引层级
    public int depth {
        get {
            // Index 0 is the lowest panel after sorting; with no panels the depth is 0.
            if (mListOrderPanel.Count > 0) {
                //返回最_index层的值
                return mListOrderPanel[0].Value.depth;
            }
            return 0;
        }
        set {
            // Restacks panels consecutively from value: three panels set to 10 become 10, 11, 12,
            // whatever gaps they had; locked windows keep their own depths.
            if (!IsLockDepth) {

                for (int i = 0; i < mListOrderPanel.Count; ++i) {
                    mListOrderPanel[i].Value.depth = value + i;
                }
            }
        }
    }
    // 最大深度
    public virtual int maxDepth {
        get {
            // Last entry in the sorted list; after the depth setter this equals depth + count - 1.
            if (mListOrderPanel.Count > 0) {
                return mListOrderPanel[mListOrderPanel.Count - 1].Value.depth;
            }
            return 0;
        }
    }
    // 透明度
    public virtual float alpha {
        set {
            // Only the bottom panel's alpha is set; with no panels nothing happens.
            if (mListOrderPanel.Count > 0) {
                mListOrderPanel[0].Value.alpha = value;
            }
        }
    }
    // 窗口对象
    private Transform mTrMainWnd;
    // 已经载入
    private bool mHasStart = false;
    // 恢复记录（是否是恢复数据再显示的）
    private bool mbRecovery = false;
    // 有缓存Event
    private bool mHasRegisterEvent = false;
    // 缓存对象(少量数据不使用)
    private EventListener mEventListener = null;
    // 窗口打开对象
    protected List<KeyValuePair<int, UIPanel>> mListOrderPanel = new List<KeyValuePair<int, UIPanel>>();

    private void Awake() {
        mTrMainWnd = transform;
        // Passing true includes inactive child panels, so hidden sub-panels are ordered too.
        UIPanel[] arrPanels = transform.GetComponentsInChildren<UIPanel>(true);
        for (int i = 0; i < arrPanels.Length; ++i) {
            // The key is the depth at collection time; sorting uses this key, not the panel's
            // current depth.
            mListOrderPanel.Add(new KeyValuePair<int, UIPanel>(arrPanels[i].depth, arrPanels[i]));
        }
        // 层级排序
        mListOrderPanel.Sort((KeyValuePair<int, UIPanel> a, KeyValuePair<int, UIPanel> b) => {
            return a.Key.CompareTo(b.Key);
        });
        // The window starts invisible; alpha is raised to 1 only in Update after the first open.
        alpha = 0.0f;
        // Runs once per instance, before any OpenWindow call.
        OnInitWindow();

    }

    private void Start() {
    }

    /// <summary>
    /// 释放
    /// </summary>
    private void OnDestroy() {
        // Unregisters only if events are still registered.
        UnRegisterEvent();
    }

    /// <summary>
    /// 重新排序
    /// </summary>
    public void ReSortPanel() {
        UIPanel[] arrPanels = transform.GetComponentsInChildren<UIPanel>(true);
        // Acts only when panels were added; an equal or smaller count leaves the list as it is.
        if (arrPanels.Length > mListOrderPanel.Count) {
            // Kept because new panels may sort below the known ones and change the value at index
            // 0.
            int nOldDepth = depth;
            for (int i = 0; i < arrPanels.Length; ++i) {
                bool bIsKnown = false;
                foreach (KeyValuePair<int, UIPanel> pair in mListOrderPanel) {
                    // Reference comparison; only unknown panels are appended.
                    if (pair.Value == arrPanels[i]) {
                        // Only unknown panels are appended.
                        bIsKnown = true;
                        break;
                    }
                }
                if (!bIsKnown) {
                    mListOrderPanel.Add(new KeyValuePair<int, UIPanel>(arrPanels[i].depth, arrPanels[i]));
                }
            }
            // 层级排序
            mListOrderPanel.Sort((KeyValuePair<int, UIPanel> a, KeyValuePair<int, UIPanel> b) => {
                return a.Key.CompareTo(b.Key);
            });
            // Restacks from the old base: known A and B keyed 20 and 21 at depths 10 and 11, plus
            // new C keyed 5, sort to C, A, B and get 10, 11, 12.
            depth = nOldDepth;
        }
    }
    /// <summary>
    /// 打开窗口(由UIManager调用)
    /// </summary>
    /// <param name="_brecovery">是否恢复</param>
    public void OpenWindow(bool _brecovery = false) {
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);

        // The open tween plays only when the window was not already open and is not being
        // recovered.
        if (!mHasOpen && !_brecovery) {
            openState = GuiOpenState.Opening;
            tweenControl.PlayOpen(OpenAnimComplete);
        }
        else {
            openState = GuiOpenState.Opened;
        }

        mHasOpen = true;
        // Undoes the z offset that CloseWindow applies.
        mTrMainWnd.localPosition = Vector3.zero;
        // Incremented before TryOpenWindow so the open hooks see the right IsFirstOpen.
        mOpenCount++;
        mbRecovery = _brecovery;

        // Open hooks run before event registration on later opens; on the first open OnOpenWindow
        // waits for Update and runs after registration.
        TryOpenWindow();
        RegisterEvent();
    }
    

    /// <summary>
    /// 关闭窗口(由UIManager调用)
    /// </summary>
    public void CloseWindow() {
        mHasOpen = false;
        // Hides the window by moving it far along z instead of deactivating it, so Update keeps
        // running while OnUpdate stays gated by mHasOpen.
        mTrMainWnd.localPosition = new Vector3(0, 0, 200000);
        UnRegisterEvent();
        // Events are already unregistered when OnCloseWindow runs.
        OnCloseWindow();
        openState = GuiOpenState.Closeing;
        // openState reaches Closed only when the close tween calls CloseAnimComplete.
        tweenControl.PlayClose(CloseAnimComplete);

        if (actionClose != null)
            actionClose(this);
    }

    /// <summary>
    /// 得到窗口的参数
    /// </summary>
    /// <returns></returns>
    public System.Collections.Generic.List<object> GetWndParamList() {
        return OnGetWndParamList();
    }

    /// <summary>
    /// 设置窗口的参数
    /// </summary>
    /// <param name="_param"></param>
    public void SetWndParamList(System.Collections.Generic.List<object> _params) {
        // A null list is ignored, so overrides never receive null.
        if (_params != null) {
            OnSetWndParamList(_params);
        }
    }

    /// <summary>
    /// 注册Event(自动管理,关闭窗口则自动注销)
    /// </summary>
    void RegisterEvent() {
        // The flag makes repeated opens register once until UnRegisterEvent clears it.
        if (!mHasRegisterEvent) {
            mHasRegisterEvent = true;
            OnRegisterEvent();
        }
    }

    /// <summary>
    /// 注册单个事件的方法
    /// </summary>
    /// <param name="_eventType"></param>
    /// <param name="_args"></param>
    protected void RegisterEvent(GeneratorType _eventType, Action<EventArgs> _args) {
        // The listener is created on first use and kept afterwards.
        if (mEventListener == null) {
            mEventListener = new EventListener();
            mEventListener.RegisterEvent(_eventType, _args);
        }
        else {
            mEventListener.RegisterEvent(_eventType, _args);
        }
    }
    /// <summary>
    /// 注销Event
    /// </summary>
    void UnRegisterEvent() {
        // UnRegisterAll empties the listener but keeps the object for the next registration.
        if (mHasRegisterEvent) {
            if (mEventListener != null)
                mEventListener.UnRegisterAll();
            OnUnRegisterEvent();
            mHasRegisterEvent = false;
        }
    }

    /// <summary>
    /// 尝试打开窗口后处理
    /// </summary>
    void TryOpenWindow() {
        // On the first call the hooks are deferred to Update through mNeedOpenWindow while alpha
        // is still 0; mHasStart then makes later opens run them at once.
        if (mHasStart) {
            if (!mbRecovery) {
                // A recovered window skips handling of related windows.
                OnOperateRelatedWindow();
            }
            OnOpenWindow();
            TryUpdateGuide();
        }
        else {
            mNeedOpenWindow = true;
            mHasStart = true;
        }
        if (actionOpen != null)
            actionOpen(this);
    }

    void TryUpdateGuide() {
        // Skipped when no guide manager instance exists.
        if (GuideManager.GetInst() != null)
            GuideManager.GetInst().UpdateGuide();
    }

    /// <summary>
    /// 更新Panle
    /// </summary>
    void UpdatePanleCall() {
        // Only the bottom panel's anchors are refreshed.
        if (mListOrderPanel.Count > 0) {
            mListOrderPanel[0].Value.UpdateAnchors();
        }
    }

    void OpenAnimComplete() {
        // Passed to tweenControl.PlayOpen as the completion callback.
        openState = GuiOpenState.Opened;
        OnOpenAnimComplete();
    }

    void CloseAnimComplete() {
        // Passed to tweenControl.PlayClose as the completion callback.
        openState = GuiOpenState.Closed;
        OnCloseAnimComplete();
    }

    /// <summary>
    /// 延迟激活OpenWindwo
    /// </summary>
    bool mNeedOpenWindow = false;

    /// <summary>
    /// 更新窗口
    /// </summary>
    private void Update() {
        // One-shot completion of the deferred first open.
        if (mNeedOpenWindow) {
            mNeedOpenWindow = false;
            alpha = 1.0f;
            if (!mbRecovery) {
                OnOperateRelatedWindow();
            }
            OnOpenWindow();
            TryUpdateGuide();
        }
        // OnUpdate runs every frame only while the window is open.
        if (mHasOpen) {
            OnUpdate();
        }
    }

    //-------------------------------派生类接口-------------------------------+
    /// <summary>
    /// 原始初始化
    /// </summary>
    protected virtual void OnInitWindow() {

    }

    /// <summary>
    ///  得到跳转参数
    /// </summary>
    protected virtual List<object> OnGetWndParamList() { return null; }

    /// <summary>
    /// 设置跳转参数
    /// </summary>
    protected virtual void OnSetWndParamList(List<object> _params) { }

    /// <summary>
    /// 操作相关的窗口(关闭不需要的窗口)
    /// (对于滚动聊天窗口就不用做记录,当然new wnd中同样可以计算,应该去除!)
    /// </summary>
    protected virtual void OnOperateRelatedWindow() { }
    /// <summary>
    /// 打开窗口(至少Awake后才会被调用，请勿添加在此)
    /// </summary>
    protected virtual void OnOpenWindow() { }
    /// <summary>
    /// 关闭窗口(UnRegisterEvent之前处理！)
    /// </summary>
    protected virtual void OnCloseWindow() { }
    /// <summary>
    /// 注册Event
    /// </summary>
    protected virtual void OnRegisterEvent() { }
    /// <summary>
    /// 注销Event
    /// </summary>
    protected virtual void OnUnRegisterEvent() { }
    /// <summary>
    /// 更新
    /// </summary>
    protected virtual void OnUpdate() {
    }

    /// <summary>
    /// Runs after the open tween finishes, once openState is Opened.
    /// </summary>
    protected virtual void OnOpenAnimComplete() { }

    /// <summary>
    /// Runs after the close tween finishes, once openState is Closed.
    /// </summary>
    protected virtual void OnCloseAnimComplete() { }

}
