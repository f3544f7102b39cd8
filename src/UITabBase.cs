/*
 * Hides a closed tab by moving it far away rather than deactivating it: CloseTab sets each local
 * axis to 10000, and isOpen reports x below 9999. OnInit runs from Awake. OpenTab and CloseTab
 * call the subclass hooks and register or unregister events, with hasRegisterEvent making each
 * happen once per open. Subclasses register through RegisterEvent, which creates the listener on
 * first use.
 */
using System;
using UnityEngine;

public class UITabBase : MonoBehaviour
{
    public string tabName { get { return GetType().FullName; } }
    protected EventListener mEventListener;
    private bool hasRegisterEvent;
    private void Awake()
    {
        OnInit();
    }

    void Start()
    {
        //只有在Active之后，才会调用Start
    }

    public void OpenTab()
    {
        // The open position is (1,1,1), not zero.
        transform.localPosition = Vector3.one;
        OnOpenTab();
        Register();
    }
    public void CloseTab()
    {
        transform.localPosition = new Vector3(10000f, 10000f, 10000f);
        OnCloseTab();
        UnRegister();
    }

    public bool isOpen
    {
        get { return transform.localPosition.x < 9999f; }
    }

    protected virtual void OnInit()
    {

    }
    /// <summary>
    /// 只有打开才会调用！
    /// </summary>
    protected virtual void OnOpenTab()
    {

    }

    protected virtual void OnCloseTab()
    {

    }

    protected virtual void OnRegisterEvent()
    {
    }

    protected virtual void OnUnRegisterEvent()
    {
        if (mEventListener != null)
            mEventListener.UnRegisterAll();
    }

    protected void RegisterEvent(GeneratorType _eventType, Action<EventArgs> _args)
    {
        if (mEventListener == null)
        {
            mEventListener = new EventListener();
            mEventListener.RegisterEvent(_eventType, _args);
        }
        else
        {
            mEventListener.RegisterEvent(_eventType, _args);
        }
    }

    void Register()
    {
        if (!hasRegisterEvent)
        {
            OnRegisterEvent();
            hasRegisterEvent = true;
        }
    }

    void UnRegister()
    {
        if (hasRegisterEvent)
        {
            OnUnRegisterEvent();
            hasRegisterEvent = false;
        }
    }
}
