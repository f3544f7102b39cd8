/*
 * Stores dialog choice rows in a ScriptableObject list that IDataList code fills through
 * AddDataObj and reads through GetEnumerator. Each DialogChoiceData row carries the choice's
 * display type, the next dialog, a reward id, game event numbers, good and evil values, and
 * recording settings. Nothing in this file interprets them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class DialogChoiceTable : ScriptableObject, IDataList
{

    public List<DialogChoiceData> list = new List<DialogChoiceData>();

    public IEnumerable GetEnumerator()
    {
        return list;
    }

    /// <summary>
    /// The cast accepts only DialogChoiceData. Any other type throws, and null is appended as a
    /// null entry.
    /// </summary>
    public void AddDataObj(object data)
    {
        list.Add((DialogChoiceData)data);
    }
}

[Serializable]
public class DialogChoiceData
{
    public int configID;
    public int nameLid;
    /// <summary>
    /// 显示样式：
    /// 1，没有图标，entoId有值，点击时调entoId对应的技能，entoN有值，在nextDialog那里播对应剧情
    /// 2，有3个图标（善，缺省，恶，用420 420 420，前端先设定好，
    /// 点击时，nextDialog有值，entoId的值（1，2，3）对对应的阵营熟悉++
    /// eventParam 是游戏事件 /// 3，无图标,如果gameReason 不为0, 就执行对应的游戏逻辑
    /// </summary>
    public int type;
    public string nextDialog;
    public int rewardID;
    public string areaID;
    public int gameReason;
    public int eventParam;
    public int evil;
    public int good;
    public int dialogueParam;
    public string specEvent;
    public int canRecord;
    public string recordDialogID;
}
