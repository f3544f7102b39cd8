/*
 * Shows one dialog choice as a label whose collider is resized to fit the text, and passes that
 * choice to actionClick when clicked.
 */
using System;
using UnityEngine;

/// <summary>
/// 对话选择UI
/// </summary>
public class DialogChoiceItemUI : MonoBehaviour
{
    /// <summary>
    /// 选项名称
    /// </summary>
    [SerializeField]
    private UILabel mLabName;

    /// <summary>
    /// 碰撞做按钮
    /// </summary>
    [SerializeField]
    private BoxCollider mBox;

    /// <summary>
    /// 点击函数
    /// </summary>
    public Action<DialogChoiceInfo> actionClick;

    private DialogChoiceInfo mDialogChoiceInfo;

    public void ShowChoice(DialogChoiceInfo _info)
    {
        mDialogChoiceInfo = _info;
        mLabName.text = mDialogChoiceInfo.name;

        // Width is the label width plus 140 of fixed padding, and the center shifts right by
        // (width - 140) / 2. For example, a 200-wide label gives a width of 340 and a center x of
        // 100.
        float width = mLabName.width + 80 + 60;
        mBox.center = new Vector3((width - 140) / 2, 0, 0);
        mBox.size = new Vector3(width, 85, 0);
    }

    public void OnClickChoice()
    {
        if (actionClick != null)
        {
            actionClick(mDialogChoiceInfo);
        }
    }
}
