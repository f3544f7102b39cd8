/*
 * Shows a waiting window with blank text that switches to language entry 122 when a
 * VerifyPruchaseOnServer event arrives. SetEnableBox toggles the BoxCollider, and closing
 * re-enables it so the next opening starts with it on.
 */
using System;
using UnityEngine;

/// <summary>
/// 等待加载窗口
/// </summary>
public class WaitForLoadingWindow : MyWindow
{
    [SerializeField]
    BoxCollider mBoxCollider;
    [SerializeField]
    UILabel mLabInfo;

    protected override void OnInitWindow()
    {
        mbGuideLayerWnd = true;
    }

    protected override void OnOpenWindow()
    {
        mLabInfo.text = "";
    }

    protected override void OnCloseWindow()
    {
        mBoxCollider.enabled = true;
    }

    public void SetEnableBox(bool _enable)
    {
        mBoxCollider.enabled = _enable;
    }

    protected override void OnRegisterEvent()
    {
        RegisterEvent(GeneratorType.VerifyPruchaseOnServer, OnVerifyPruchaseOnServer);
    }

    protected void OnVerifyPruchaseOnServer(EventArgs _e)
    {
        mLabInfo.text = LanguageManager.Instance.GetLanguage(122);
    }
}
