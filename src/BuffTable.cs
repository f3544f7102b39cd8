/*
 * Stores buff definitions in a ScriptableObject asset. BuffTable keeps BuffData rows in a list
 * that IDataList code fills one object at a time through AddDataObj and reads back through
 * GetEnumerator. Each row's Init copies four of its fields into ProtectInt fields, which stay 0
 * until then.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class BuffTable : ScriptableObject, IDataList
{

    public List<BuffData> list = new List<BuffData>();

    /// <summary>
    /// Returns the list object itself rather than a copy, so callers walk the live rows in the
    /// order they were added.
    /// </summary>
    public IEnumerable GetEnumerator()
    {
        return list;
    }

    /// <summary>
    /// The cast throws InvalidCastException for an object that is not a BuffData. A null argument
    /// passes the cast and is stored as a null row.
    /// </summary>
    public void AddDataObj(object _data)
    {
        list.Add((BuffData)_data);
    }

}

[Serializable]
public class BuffData
{

    public int id;              //buff唯一ID
    public string icon;         //图标路径
    public BuffStatus buffStatus;    //BUFF类型
    public int isdebuff;        //是否是debuff
    public int clearTag;        //驱散编号?
    public int hpDamage;        //HP减值      
    public int hpDamagePercent;
    public int roundCount;
    public int overlay;
    public int maxOverlay;      //本buff最大叠加层数
    public int propertyId;      //BUFF属性
    public int maxPropertyId;   
    public int desLanID;
    public int nameLanID;
    public int addBuffId;
    public int maxRound;        //本BUFF最大持续回合数
    public string buffEffectName;  //BUFF特效//可用于技能说明
    public int isItem;
    public int buffType;//1增益 2减益
    public int clearType;//清除方式


    public ProtectInt protectHpDamage = (ProtectInt)0;
    public ProtectInt protecthpDamagePercent = (ProtectInt)0;
    public ProtectInt protectMaxOverlay = (ProtectInt)0;
    public ProtectInt protectMaxRound = (ProtectInt)0;


    public void Init()
    {
        protectHpDamage = (ProtectInt)hpDamage;
        protecthpDamagePercent = (ProtectInt)hpDamagePercent;
        protectMaxOverlay = (ProtectInt)maxOverlay;
        protectMaxRound = (ProtectInt)maxRound;
    }
}
