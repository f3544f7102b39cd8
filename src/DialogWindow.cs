/*
 * Runs an NPC conversation. SetDailogTab starts it, and each step fills in the title, the text and
 * a pooled set of choice buttons. Clicking a choice, or closing a plain line, moves on to the next
 * dialog. Every dialog shown and every distinct choice picked is recorded, and both lists go to
 * the callback when the chain ends or hands off to a voiceover window. On open the window
 * remembers whether the quick bar was visible and fires the dialog-open event; on close it reopens
 * the quick bar if needed, fires the event with false and updates the guide.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 对话界面
/// </summary>
public class DialogWindow : MyWindow
{
    /// <summary>
    /// npc名字
    /// </summary>
    [SerializeField]
    private UILabel mLabTitle;

    /// <summary>
    /// 对话文字
    /// </summary>
    [SerializeField]
    private UILabel mLabContent;

    /// <summary>
    /// 选项父节点
    /// </summary>
    [SerializeField]
    private Transform mTrChoice;

    /// <summary>
    /// 选项排版
    /// </summary>
    [SerializeField]
    private UIGrid mGirdChocie;

    /// <summary>
    /// 已经开启的选项
    /// </summary>
    protected List<DialogChoiceItemUI> mListDialogChoiceItemUI = new List<DialogChoiceItemUI>();

    /// <summary>
    /// 标题
    /// </summary>
    [SerializeField]
    private UIWidget mWidgetButtom1;

    /// <summary>
    /// npc小标题
    /// </summary>
    [SerializeField]
    private UIWidget mWidgetButtom2;

    /// <summary>
    /// 打开对话时快捷栏窗口是否开启
    /// </summary>
    private bool mHasOpenQuickBarWindow;

    /// <summary>
    /// 记录中间经历的每段对话
    /// </summary>
    private List<DialogChoiceInfo> mListDialogChoiceInfo;

    /// <summary>
    /// Every dialog shown in this conversation, in order and including the first; SetDailogTab
    /// resets it.
    /// </summary>
    private List<DialogInfo> mListDialogInfo;

    /// <summary>
    /// NPC
    /// </summary>
    protected NPC mNpc;

    /// <summary>
    /// 对话
    /// </summary>
    protected DialogInfo mDialogInfo;

    /// <summary>
    /// 回调方法
    /// </summary>
    protected Action<List<DialogInfo>, List<DialogChoiceInfo>> mCallBack;

    protected override void OnOpenWindow()
    {
        // Remembered so that OnCloseWindow reopens the quick bar only if it was active when the
        // dialog opened.
        var quickWindow = UIManager.Instance.FindWindow<QuickBarWindow>();
        mHasOpenQuickBarWindow = quickWindow != null && quickWindow.gameObject.activeSelf;
        EventGenerator.FireEvent<bool>(GeneratorType.DialogOpen, true);

        RefreshTopPos();
    }

    protected override void OnRegisterEvent()
    {
        UICamera.onScreenResize += OnScreenSizeChanged;
    }

    protected override void OnUnRegisterEvent()
    {
        UICamera.onScreenResize -= OnScreenSizeChanged;
    }

    protected void OnScreenSizeChanged()
    {
        RefreshTopPos();
    }

    /// <summary>
    /// 刷新上框位置
    /// </summary>
    protected void RefreshTopPos()
    {
        Vector2 scresize = NGUITools.screenSize;
        // Screens wider than 2.1 times their height, such as 2400x1080, push both frames 100 units
        // further in on each side. Narrower screens use the smaller insets.
        if (scresize.x > 2.1f * scresize.y)
        {
            mWidgetButtom1.leftAnchor.absolute = 128;
            mWidgetButtom1.rightAnchor.absolute = -183;
            mWidgetButtom2.leftAnchor.absolute = 126;
            mWidgetButtom2.rightAnchor.absolute = -126;
        }
        else
        {
            mWidgetButtom1.leftAnchor.absolute = 28;
            mWidgetButtom1.rightAnchor.absolute = -83;
            mWidgetButtom2.leftAnchor.absolute = 26;
            mWidgetButtom2.rightAnchor.absolute = -26;
        }
    }

    protected override void OnCloseWindow()
    {
        if (mHasOpenQuickBarWindow)
        {
            UIManager.Instance.OpenWindow<QuickBarWindow>(false);
        }

        EventGenerator.FireEvent(GeneratorType.DialogOpen, false);

        GuideManager.GetInst().UpdateGuide();
    }

    /// <summary>
    /// 设置对话
    /// </summary>
    public void SetDailogTab(DialogInfo _info, NPC _npc, Action<List<DialogInfo>, List<DialogChoiceInfo>> _callback = null)
    {
        mCallBack = _callback;
        // Fresh lists for each conversation mean the callback never receives entries from an
        // earlier one. OnSetDailogTab adds to mListDialogInfo, so it must only be reached after
        // this call.
        mListDialogChoiceInfo = new List<DialogChoiceInfo>();
        mListDialogInfo = new List<DialogInfo>();
        OnSetDailogTab(_info, _npc);
    }

    /// <summary>
    /// 设置对话
    /// </summary>
    protected void OnSetDailogTab(DialogInfo _info, NPC _npc)
    {
        mDialogInfo = _info;
        mListDialogInfo.Add(mDialogInfo);
        mNpc = _npc;
        if (_npc != null)
        {
            mLabTitle.text = _npc.npcName;
        }
        else
        {
            mLabTitle.text = "??????";
        }
        mLabContent.text = _info.content;

        // Entries for which NewDialogChoiceInfo returns null are skipped. The index counts only
        // the choices shown, so buttons stay packed from slot 0.
        var choiceList = _info.GetChoiceList();
        int index = 0;
        for (int i = 0; i < choiceList.Count; i++)
        {
            DialogChoiceInfo info = DialogChoiceInfo.NewDialogChoiceInfo(choiceList[i], _npc);
            if (info != null)
            {
                DialogChoiceItemUI ui = null;
                // Existing buttons are reused before new ones are loaded. A new button gets the
                // click handler once, when it is created.
                if (index < mListDialogChoiceItemUI.Count)
                {
                    ui = mListDialogChoiceItemUI[index];
                    ui.gameObject.SetActive(true);
                }
                else
                {
                    GameObject go = LoaderManager.Instance.GetUIPrefab("DialogChoiceItemUI", true);
                    Utils.SetTransParent(go, mTrChoice);
                    ui = go.GetComponent<DialogChoiceItemUI>();
                    ui.actionClick = OnClickDialogChoice;
                    mListDialogChoiceItemUI.Add(ui);
                }
                ui.ShowChoice(info);
                index++;
            }
        }

        // Hides leftover buttons from a previous step that had more choices. For example, 3 pooled
        // buttons and 1 valid choice hides slots 1 and 2.
        for (int i = index; i < mListDialogChoiceItemUI.Count; i++)
        {
            mListDialogChoiceItemUI[i].gameObject.SetActive(false);
        }

        mGirdChocie.Reposition();
    }

    protected void OnClickDialogChoice(DialogChoiceInfo _info)
    {
        // The screen position of the click is stored on IapManager before the dialog moves on.
        IapManager.dialogChoicePosition = Input.mousePosition;

        // A choice is recorded at most once, even if the conversation loops back to it.
        if (!mListDialogChoiceInfo.Contains(_info))
        {
            mListDialogChoiceInfo.Add(_info);
        }
        OnNextDialog(_info.nextDialog);
    }

    /// <summary>
    /// 点击关闭对话
    /// </summary>
    public void OnClickCloseDialog()
    {
        if (mDialogInfo != null)
        {
            // Only ao (normal) lines advance on a close click; other dialog types wait for a choice.
            if (mDialogInfo.dialogType == DialogType.ao)
            {
                OnNextDialog(mDialogInfo.nextDialogID);
            }
        }
    }

    /// <summary>
    /// 进行下一段对话
    /// </summary>
    protected void OnNextDialog(int _dialogID)
    {
        // A non-positive ID, missing dialog data or a voiceover dialog each close this window and
        // fire the callback with the recorded lists. Only a normal dialog continues in place,
        // keeping the same NPC.
        if (_dialogID > 0)
        {
            DialogInfo info = DialogInfo.NewDialogInfo(_dialogID);
            if (info != null)
            {
                if (info.dialogMode == DialogMode.Voiceover)
                {
                    // For a voiceover, this window closes and reports before VoiceoverWindow opens
                    // with the next dialog and a null second parameter.
                    UIManager.Instance.CloseWindow<DialogWindow>(false);
                    if (mCallBack != null)
                    {
                        mCallBack(mListDialogInfo, mListDialogChoiceInfo);
                    }
                    UIManager.Instance.OpenWindowByParamList<VoiceoverWindow>(new List<object>() { info, null }, false);
                }
                else
                {
                    OnSetDailogTab(info, mNpc);
                }
            }
            else
            {
                UIManager.Instance.CloseWindow<DialogWindow>(false);
                if (mCallBack != null)
                {
                    mCallBack(mListDialogInfo, mListDialogChoiceInfo);
                }
            }
        }
        else
        {
            UIManager.Instance.CloseWindow<DialogWindow>(false);
            if (mCallBack != null)
            {
                mCallBack(mListDialogInfo, mListDialogChoiceInfo);
            }
        }
    }
}
