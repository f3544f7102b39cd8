/*
 * Shows a SlaveInfo's name and one row per property in GameUtils.showPropertyList, except Luck.
 * Each row is a new AttributeInfo holding the property type and the slave's value, and the list
 * replaces the scroll's previous data.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 魂兽全属性界面
/// </summary>
public class SlaveAllPropertyWindow : MyWindow
{
    [SerializeField]
    UILabel mLabName;
    [SerializeField]
    BetterScrollView mScrollView;

    /// <summary>
    /// _slave must be non-null; its name is read first.
    /// </summary>
    public void SetSlaveInfo(SlaveInfo _slave)
    {
        mLabName.text = _slave.name;
        List<AttributeInfo> dataList = new List<AttributeInfo>();
        foreach(PropertyType ptype in GameUtils.showPropertyList)
        {
            if (ptype == PropertyType.Luck) continue;
            AttributeInfo info = new AttributeInfo();
            info.type = ptype;
            info.value = _slave.GetProperty(ptype);
            dataList.Add(info);
        }
        mScrollView.ClearData();
        mScrollView.AddItemList(dataList);
        mScrollView.ResetPosition();
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<SlaveAllPropertyWindow>(false);
    }
}
