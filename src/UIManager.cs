/*
 * Manages UI windows from a single manager that lives on the UIRoot prefab and survives scene
 * loads. Windows are created lazily from prefabs, cached by name, opened at a depth above the
 * others and tracked as related to the windows they were opened from. A closed window stays cached
 * and joins a queue; Update destroys the oldest once the queue grows past ten. A static stack of
 * OpNode snapshots records the open layout before a window opens, so closing or recovering can
 * restore that layout. After layout changes, FollowCamera's camera is enabled only while no open
 * window has IsCloseCamera.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Window cache keyed by name. The generic paths use typeof(T).ToString() and
    /// CreateWindow(string) uses the given string. An entry stays after its window closes until
    /// Update or a destroy call removes it.
    /// </summary>
    Dictionary<string, MyWindow> mDicWnd = new Dictionary<string, MyWindow>();
    /// <summary>
    /// Closed windows in closing order, oldest first. OnWndClose appends, OnWndOpen removes, and
    /// Update destroys from the front.
    /// </summary>
    List<MyWindow> mListRemoveWnd = new List<MyWindow>();

    //打开的相关窗口
    Dictionary<MyWindow, List<MyWindow>> mDicRelatedWnd = new Dictionary<MyWindow, List<MyWindow>>();
    /// <summary>
    /// mDicRelatedWnd maps a window opened through OpenRelatedWindow to the windows it was opened
    /// from. This list collects keys to drop after enumeration, since the dictionary cannot change
    /// while it is being iterated.
    /// </summary>
    List<MyWindow> mListRemoveRelatedWnd = new List<MyWindow>();

    public static float width;
    public static float height;

    /// <summary>
    /// Returns 105 when Screen.width exceeds 2600 and 155 otherwise; a screen 2436 wide gets 155.
    /// </summary>
    public static int iponeXSpace
    {
        get
        {
            return Screen.width > 2600 ? 105 : 155;
        }
    }

    public UIRoot uiRoot;

    Camera mCamera;
    public Camera uiCamera { get { return mCamera; } }

    private static UIManager sInstance;
    /// <summary>
    /// Created on first access from the UIRoot prefab and kept across scene loads. TryGetInstance
    /// reads the field without creating a manager.
    /// </summary>
    public static UIManager Instance
    {
        get
        {
            if( sInstance == null )
            {
                sInstance = NewUIManager();
                DontDestroyOnLoad( sInstance.gameObject );
            }
            return sInstance;
        }
    }

    public static UIManager TryGetInstance()
    {
        return sInstance;
    }

    public static UIManager NewUIManager()
    {
        GameObject UIRootPrefab = LoaderManager.Instance.GetUIPrefab( "UIRoot" );
        UIRootPrefab.transform.position = new Vector3( 50, 50, 50 );
        return UIRootPrefab.AddComponent<UIManager>();
    }

    public System.Action actionRecoveryEvent;

    /// <summary>
    /// Throws if the root has no child named Camera. OnDestroy removes the resize subscription.
    /// </summary>
    void Awake()
    {
        mCamera = transform.Find( "Camera" ).GetComponent<Camera>();
        uiRoot = GetComponent<UIRoot>();

        UICamera.onScreenResize += ScreenSizeChanged;
    }

    // Use this for initialization
    void Start()
    {
        ScreenSizeChanged();
    }

    /// <summary>
    /// sInstance is cleared only when this is the singleton, so the next Instance access builds a
    /// new manager. The static snapshot stack is left as is.
    /// </summary>
    void OnDestroy()
    {
        mDicWnd.Clear();
        mListRemoveWnd.Clear();
        mDicRelatedWnd.Clear();
        mListRemoveRelatedWnd.Clear();
        if( this == sInstance )
            sInstance = null;
        UICamera.onScreenResize -= ScreenSizeChanged;
    }


    /// <summary>
    /// Measures one frame later through FramesTimer, not immediately.
    /// </summary>
    private void ScreenSizeChanged()
    {
        StartCoroutine(FramesTimer.Start(new FramesTimer(), null, new FramesTimer.WaitForFrames(1), () => 
        {
             RefreshSceneSize(uiRoot);
        }));
        
    }

    /// <summary>
    /// Converts the root panel's world corners into the camera's local space. NGUI orders corners
    /// bottom-left, top-left, top-right, bottom-right, so corner 2 minus corner 0 gives the panel's
    /// width and height.
    /// </summary>
    private void RefreshSceneSize(UIRoot _root)
    {
        if (_root != null)
        {
            UIPanel panel = _root.GetComponent<UIPanel>();
            if (panel != null)
            {
                var camTransform = _root.transform.Find("Camera");
                var result = panel.worldCorners;
                for (int i = 0; i < 4; ++i)
                    result[i] = camTransform.transform.InverseTransformPoint(result[i]);
                var outPos = result[2] - result[0];
                width = outPos.x;
                height = outPos.y;
            }
        }
    }

    /// <summary>
    /// Returns the largest maxDepth among open, non-locked windows other than _exceptWnd, or 0 when
    /// none qualify. OnOpenWndow places a new window at this value plus 2, so windows at 5 and 12
    /// put it at 14.
    /// </summary>
    public int GetTheHighestDepth(MyWindow _exceptWnd = null)
    {
        int _depth = 0;
        foreach (var item in mDicWnd.Values)
        {
            if (_exceptWnd != item && item.hasOpen && !item.IsLockDepth && item.maxDepth > _depth)
                _depth = item.maxDepth;
        }
        return _depth;
    }

    protected bool HasCloseCameraWnd()
    {
        foreach (var item in mDicWnd.Values)
        {
            if (item.hasOpen && item.IsCloseCamera)
                return true;
        }
        return false;
    }

    public T CloseWindow<T>(bool _usenode = false) where T : MyWindow
    {
        var gui = FindWindow<T>();
        if (gui != null)
            CloseWindow(gui, _usenode);
        return gui;
    }

    /// <summary>
    /// Closes gui, then walks the related map. Each owner list drops null and closed windows,
    /// keeping gui so it can be matched. If removing gui empties the list of a related window that
    /// is still open, that window closes too. Entries whose related window is gone or closed are
    /// dropped. With _usenode, the top snapshot is restored afterwards.
    /// </summary>
    public void CloseWindow(MyWindow gui, bool _usenode = false)
    {
        if (gui.hasOpen)
            gui.CloseWindow();
     
        foreach (var item in mDicRelatedWnd)
        {
            item.Value.RemoveAll(a => a == null || (!a.hasOpen && a != gui));
            if (item.Key != null && item.Key.hasOpen)
            {
                if (item.Value.Remove(gui) && item.Value.Count <= 0)
                {
                    item.Key.CloseWindow();
                    mListRemoveRelatedWnd.Add(item.Key);
                }
            }
            else
                mListRemoveRelatedWnd.Add(item.Key);
        }

        if (mListRemoveRelatedWnd.Count > 0)
        {
            foreach (var item in mListRemoveRelatedWnd)
                mDicRelatedWnd.Remove(item);
            mListRemoveRelatedWnd.Clear();
        }

        if (_usenode)
            RecoveryCurrentNode();

        if (FollowCamera.Instance != null)
            FollowCamera.Instance.followCamera.enabled = !HasCloseCameraWnd();
    }

    /// <summary>
    /// Returns null both when nothing is cached under the type's name and when the cached window is
    /// not a T.
    /// </summary>
    public T FindWindow<T>() where T : MyWindow
    {
        string _winName = typeof(T).ToString();
        MyWindow w = null;
        mDicWnd.TryGetValue(_winName, out w);
        if (w != null)
            return w as T;
        return null;
    }

    public MyWindow FindWindow(string _winName)
    {
        MyWindow w = null;
        mDicWnd.TryGetValue(_winName, out w);
        if (w != null)
            return w;
        return null;
    }

    /// <summary>
    /// Loads the prefab, parents it under the manager and registers it, overwriting any earlier
    /// entry of that name. The open and close hooks keep mListRemoveWnd in step with each window's
    /// state.
    /// </summary>
    private MyWindow CreateWindow(string _winName)
    {
        var prefab = LoaderManager.Instance.GetUIPrefab(_winName);
        if( prefab == null )
        {
            Debug.LogError("Can not find the path = " + _winName);
            return null;
        }
        Utils.SetTransParent(prefab, transform);
        MyWindow win = prefab.GetComponent<MyWindow>();
        if (win == null)
        {
            Debug.LogError("Can not find the Component = " + _winName);
            return null;
        }
        win.actionOpen += OnWndOpen;
        win.actionClose += OnWndClose;
        mDicWnd[_winName] = win;
        return win;
    }

    private T CreateWindow<T>() where T : MyWindow
    {
        string _winName = typeof(T).ToString();
        return CreateWindow(_winName) as T;
    }

    private T GetWindow<T>() where T : MyWindow
    {
        // 先从窗口管理下取
        T window = FindWindow<T>();

        if (window == null)
        {
            // 没有则创建自己的缓存
            window = CreateWindow<T>();
        }
        return window;
    }

    /// <summary>
    /// Full-screen or camera-closing windows get a check one frame later. If the window is still
    /// open and full screen, every other open window that is neither independent nor one of its
    /// owners closes, and then the follow camera is updated. The this == null test covers a manager
    /// destroyed before that frame. Depth is set before OpenWindow, two above the highest other
    /// window.
    /// </summary>
    void OnOpenWndow<T>(T _wnd) where T : MyWindow
    {
        if( _wnd == null ) return;

        if( _wnd.IsFullScreen || _wnd.IsCloseCamera )
        {
            TimerManager.StartFramer( 1, TimeMode.Once, () =>
            {
                if( this == null ) return;
                if( _wnd.hasOpen && _wnd.IsFullScreen )
                {
                    List<MyWindow> _related;
                    mDicRelatedWnd.TryGetValue( _wnd, out _related );
                    foreach( var item in mDicWnd.Values )
                    {
                        if( item.hasOpen && item != _wnd && !item.IsIndependent )
                        {
                            if( _related == null || !_related.Contains( item ) )
                                item.CloseWindow();
                        }
                    }
                }

                if( FollowCamera.Instance != null )
                    FollowCamera.Instance.followCamera.enabled = !HasCloseCameraWnd();
            } );
        }

        int _depth = GetTheHighestDepth( _wnd );
        _wnd.depth = _depth + 2;
        _wnd.OpenWindow();
    }


    public T OpenRelatedWindow<T>( MyWindow _mWnd ) where T : MyWindow
    {
        return OpenRelatedWindowByParamList<T>( _mWnd, null );
    }

    public T OpenRelatedWindowByParam<T>( MyWindow _mWnd, object _param ) where T : MyWindow
    {
        return OpenRelatedWindowByParamList<T>( _mWnd, new List<object>() { _param } );
    }

    /// <summary>
    /// Returns null without opening anything when _mWnd is not open. Otherwise it opens T and
    /// records _mWnd as one of its owners, only once; CloseWindow closes T after its last owner
    /// closes.
    /// </summary>
    public T OpenRelatedWindowByParamList<T>(MyWindow _mWnd, List<object> _param) where T : MyWindow
    {
        if (!_mWnd.hasOpen)
            return null;

        var obj = OpenWindowByParamList<T>(_param);

        List<MyWindow> _list = null;
        if( !mDicRelatedWnd.TryGetValue( obj, out _list ) )
        {
            _list = new List<MyWindow>();
            mDicRelatedWnd.Add( obj, _list );
        }
        if( !_list.Contains( _mWnd ) )
        {
            _list.Add( _mWnd );
        }

        return obj;
    }

    // 显示或是创建一个窗口
    public T OpenWindow<T>(bool _usenode = false) where T : MyWindow
    {
        return OpenWindowByParamList<T>( null, _usenode );
    }

    public T OpenWindowByParam<T>( object _param, bool _usenode = false ) where T : MyWindow
    {
        return OpenWindowByParamList<T>( new List<object>() { _param }, _usenode );
    }

    /// <summary>
    /// With _usenode, and only on the singleton, the current layout is snapshotted before T opens,
    /// so restoring that snapshot brings back what was open before T.
    /// </summary>
    public T OpenWindowByParamList<T>( List<object> _param, bool _usenode = false ) where T : MyWindow
    {
        if( _usenode && this == Instance)
        {
            RecordCurrentNode(typeof(T).ToString());
        } 

        T window = GetWindow<T>();
        window.SetWndParamList(_param);

        OnOpenWndow(window);

        return window;
    }

    /// <summary>
    /// Creates or fetches the window without opening it and deactivates its GameObject.
    /// </summary>
    public T InitWindow<T>() where T : MyWindow
    {
        T window = GetWindow<T>();
        window.gameObject.SetActive(false);
        return window;
    }

    public class WndSaveData
    {
        public WndSaveData( string _name, List<object> _params, int _depth)
        {
            wndName = _name;
            paramList = _params;
            depth = _depth;
        }
        public string wndName;
        public List<object> paramList;
        public int depth;
        public List<string> relatedWnd;
    }

    /// <summary>
    /// Snapshot of the windows open before mainGui opened. forceClose makes restoring close
    /// independent windows as well.
    /// </summary>
    public class OpNode
    {
        public string mainGui;

        public bool forceClose;

        public List<WndSaveData> visibleList = new List<WndSaveData>();

        public bool Contains(string _name)
        {
            return visibleList.Find(a => a.wndName == _name) != null;
        }
    }

    public void ClearOpStack()
    {
        sOpStack.Clear();
    }

    /// <summary>
    /// Static, so snapshots are shared by all managers and outlive the one that recorded them.
    /// </summary>
    static Stack<OpNode> sOpStack = new Stack<OpNode>();

    /// <summary>
    /// Returns an empty string and records nothing when the top snapshot already has the same
    /// mainGui, so repeated opens of one window push a single node. Independent and IsLimitRecord
    /// windows are left out. Each saved window keeps the names of those of its owners that are
    /// still open.
    /// </summary>
    public string RecordCurrentNode(string _name)
    {
        OpNode node = new OpNode();
        node.mainGui = _name;
        if (sOpStack.Count > 0)
        {
            if (sOpStack.Peek().mainGui == node.mainGui)
                return "";
        }

        foreach (var item in mDicWnd.Values)
        {
            if (item != null)
            {
                if (item.hasOpen && !item.IsIndependent && !item.IsLimitRecord)
                {
                    WndSaveData data = new WndSaveData(item.wndName, item.GetWndParamList(), item.depth);
                    List<MyWindow> _related;
                    if (mDicRelatedWnd.TryGetValue(item, out _related))
                    {
                        data.relatedWnd = new List<string>();
                        foreach (var ite in _related)
                        {
                            if (ite.hasOpen)
                                data.relatedWnd.Add(ite.wndName);
                        }
                    }
                    node.visibleList.Add(data);
                }
            }
        }
        sOpStack.Push(node);
        return _name;
    }

    /// <summary>
    /// Pops snapshots until one whose mainGui equals _name is on top, then restores it. If none
    /// matches, the stack empties and actionRecoveryEvent fires instead. RecoveryLastNode does the
    /// same and returns _name.
    /// </summary>
    public void RecoveryNode(string _name)
    {
        while ( sOpStack.Count > 0 )
        {
            if( _name == sOpStack.Peek().mainGui)
                break;
            sOpStack.Pop();
        }
        RecoveryCurrentNode();
    }

    public string RecoveryLastNode(string _name)
    {
        while (sOpStack.Count > 0)
        {
            if (_name != sOpStack.Peek().mainGui)
                sOpStack.Pop();
            else
                break;
        }
        RecoveryCurrentNode();
        return _name;
    }

    /// <summary>
    /// Restores and pops the top snapshot. Empty snapshots are discarded first, and if none is
    /// left, actionRecoveryEvent fires. Open windows missing from the snapshot close unless they
    /// are independent and forceClose is off. Saved windows are created if missing and opened with
    /// their saved parameters if not open. Saved depth is applied afterwards, also to windows that
    /// were already open. Owner lists are then rebuilt from the saved names, skipping names no
    /// longer cached.
    /// </summary>
    public void RecoveryCurrentNode()
    {
        //先把任何为空的纪录剔除
        while ( sOpStack.Count > 0 )
        {
            if( sOpStack.Peek().visibleList.Count > 0 )
                break;
            sOpStack.Pop(); 
        }

        if (sOpStack.Count <= 0)
        {
            if (actionRecoveryEvent != null)
                actionRecoveryEvent();
            return;
        }

        OpNode node = sOpStack.Pop();
        if (node == null)
        {
            if (actionRecoveryEvent != null)
                actionRecoveryEvent();
            return;
        }

        foreach (var item in mDicWnd.Values)
        {
            if (item.hasOpen && !node.Contains(item.wndName))
            {
                if (node.forceClose || !item.IsIndependent)
                    item.CloseWindow();
            }
        }
        foreach (var item in node.visibleList)
        {
            MyWindow wnd;
            bool isOpen = false;
            if( !mDicWnd.TryGetValue(item.wndName, out wnd ) )
            {
                wnd = CreateWindow(item.wndName);
                isOpen = true;
            }
                
            if (isOpen || !wnd.hasOpen)
            {
                wnd.SetWndParamList(item.paramList);
                wnd.OpenWindow(true);
            }
            wnd.depth = item.depth;
        }
        foreach (var item in node.visibleList)
        {
            if (item.relatedWnd != null)
            {
                var w = mDicWnd[item.wndName];
                var _list = new List<MyWindow>();
                mDicRelatedWnd[w] = _list;
                foreach (var ite in item.relatedWnd)
                {
                    MyWindow _wnd;
                    if (mDicWnd.TryGetValue(ite, out _wnd))
                        _list.Add(_wnd);
                }
            }
        }
        if (FollowCamera.Instance != null)
            FollowCamera.Instance.followCamera.enabled = !HasCloseCameraWnd();
    }

    /// <summary>
    /// Destroys the window at once and removes it from both the cache and the closed queue.
    /// </summary>
    public void DistoryWindow<T>() where T : MyWindow
    {
        T window = FindWindow<T>();
        string _winName = typeof(T).ToString();
        if (window != null)
        {
            GameObject.Destroy(window.gameObject);
            mDicWnd.Remove(_winName);
            mListRemoveWnd.Remove(window);
        }
    }

    /// <summary>
    /// Hits any collider within 10 units along the UI camera's ray, on every layer, since no mask
    /// is given.
    /// </summary>
    public static bool RaycastUI(Vector2 _pos)
    {
        var cam = UICamera.mainCamera;
        return cam != null ? Physics.Raycast(cam.ScreenPointToRay(_pos), 10f) : false;
    }

    /// <summary>
    /// Limited to the UI layer mask and 1000 units. Vector3.zero is returned on a miss or when
    /// there is no UI camera.
    /// </summary>
    public static Vector3 GetRaycastPosition(Vector2 _pos)
    {
        if (UICamera.mainCamera == null)
            return Vector3.zero;
        RaycastHit _hit;
        if (Physics.Raycast(UICamera.mainCamera.ScreenPointToRay(_pos), out _hit, 1000f, LayerManager.uiLayerMask))
            return _hit.point;
        else
            return Vector3.zero;
    }

    /// <summary>
    /// Removing before adding moves a window that closes again to the end, which keeps the queue
    /// ordered by last close time.
    /// </summary>
    void OnWndClose(MyWindow _wnd)
    {
        if (mListRemoveWnd.Contains(_wnd))
            mListRemoveWnd.Remove(_wnd);
        mListRemoveWnd.Add(_wnd);
    }

    void OnWndOpen(MyWindow _wnd)
    {
        mListRemoveWnd.Remove(_wnd);
    }

    /// <summary>
    /// The default empty name spares only a window whose wndName is empty. The follow camera is
    /// turned on without checking the remaining windows.
    /// </summary>
    public void CloseAllWnd(string _expname = "")
    {
        foreach (var item in mDicWnd.Values)
        {
            if (item.hasOpen && item.wndName != _expname )
                item.CloseWindow();
        }
        if (FollowCamera.Instance != null)
            FollowCamera.Instance.followCamera.enabled = true;
    }

    /// <summary>
    /// Returns whether any non-locked window was open, measured before anything changes. The stack
    /// is then replaced by one forced snapshot and restored at once, so every other window closes.
    /// The snapshot holds TownWindow at depth -1 and ChatSmallWindow at depth 0, with
    /// ChatSmallWindow listed as TownWindow's owner.
    /// </summary>
    public bool CloseTopWindow()
    {
        bool closeAll = false;
        foreach (var item in mDicWnd.Values)
        {
            if( item != null && item.hasOpen && !item.IsLockDepth )
            {
                closeAll = true;
                break;
            }  
        }

        sOpStack.Clear();
        OpNode node = new OpNode();
        node.mainGui = "top";
        node.forceClose = true;
        WndSaveData data = new WndSaveData("TownWindow", null, -1);
        data.relatedWnd = new List<string>();
        data.relatedWnd.Add("ChatSmallWindow");
        node.visibleList.Add(data);
        WndSaveData data2 = new WndSaveData("ChatSmallWindow", null, 0);
        node.visibleList.Add(data2);
        sOpStack.Push(node);
        RecoveryCurrentNode();
        return closeAll;
    }

    UIPanel dragUIPanel;
    /// <summary>
    /// Creates the drag panel once, at depth 10000 under the manager, and reactivates it on later
    /// calls; DisableDragUIRoot only hides it.
    /// </summary>
    public static UIPanel EnableDragUIPanel()
    {
        if( Instance.dragUIPanel == null )
        {
            GameObject go = new GameObject();
            Utils.SetTransParent(go, Instance.transform);
            go.name = "DragPanel";
            go.layer = LayerManager.uiLayer;
            Instance.dragUIPanel = go.AddComponent<UIPanel>();
            Instance.dragUIPanel.depth = 10000;
        }
        Instance.dragUIPanel.gameObject.SetActive( true );
        return Instance.dragUIPanel;
    }

    public static void DisableDragUIRoot()
    {
        if( Instance.dragUIPanel != null )
        {
            Instance.dragUIPanel.gameObject.SetActive( false );
        }
    }

    /// <summary>
    /// Closes, destroys and forgets every cached window and relation; the static snapshot stack is
    /// kept.
    /// </summary>
    public void DestoryWnds()
    {
        foreach (var item in mDicWnd.Values)
        {
            if (item.hasOpen)
                item.CloseWindow();
            GameObject.Destroy(item.gameObject);
        }
        mDicWnd.Clear();
        mListRemoveWnd.Clear();
        mDicRelatedWnd.Clear();
        mListRemoveRelatedWnd.Clear();
    }

    /// <summary>
    /// On an update frame with more than ten closed windows queued, the eight oldest are destroyed
    /// and removed from the cache; with eleven queued, three remain.
    /// </summary>
    void Update()
    {
        if (MainGame.isUpdateFrame && mListRemoveWnd.Count > 10)
        {
            for (int i = 0; i < 8; i++)
            {
                Destroy(mListRemoveWnd[i].gameObject);
                mDicWnd.Remove(mListRemoveWnd[i].wndName);
            }
            mListRemoveWnd.RemoveRange(0, 8);
        }
    }

    /// <summary>
    /// Reads the singleton's cache, not this instance's. Windows with guideLayerWnd set are
    /// ignored, and gui itself never counts, since its maxDepth is not above its own.
    /// </summary>
    public bool HasTopperWnd(MyWindow _gui)
    {
        foreach (var item in Instance.mDicWnd.Values)
        {
            if (!item.guideLayerWnd && item.hasOpen && item.maxDepth > _gui.maxDepth)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Shakes every UI camera's GameObject by 0.01 on x and y for 0.5 through iTween.
    /// </summary>
    public static void ShakePosition()
    {
        var list = UICamera.list;
        for (int i = 0; i < list.size; i++)
        {
            iTween.ShakePosition(list[i].gameObject, new Vector3( 0.01f, 0.01f, 0), 0.5f);
        }
    }
}
