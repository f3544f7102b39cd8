/*
 * Holds mob rows in a ScriptableObject list filled through AddDataObj. MobData carries each mob's
 * loaded columns as plain fields, and Init copies three of them, rewardId, exp and gold, into
 * ProtectInt fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MobTable : ScriptableObject, IDataList
{
    public List<MobData> list = new List<MobData>();

    public IEnumerable GetEnumerator() { return list; }

    public void AddDataObj(object _data) { list.Add((MobData)_data); }
}

[Serializable]
public class MobData
{
    public int id;
    public string icon;
    public int nameLid;
    public int propertyId;
    public int increasePropertyId;
    public string growupPropertyId;
    public int rewardId;
    public int oneRewardId;
    public int exp;
    public int gold;
    public int attackType;
    public int attackRange;
    public int level;
    public int sleep;
    public int dramaAppearType;
    public int dramaID;
    public string abilityID;
    public int handbookID;
    public int outOf;
    public int warningRange;
    public string bullettPath;
    public string bulletExplosionPath;
    public float scale;
    public int boss;
    public string moveSound;
    public string attackSound;
    public string hurtSound;
    public int colorType;
    public string mobRewardID;
    public int mobType;
    public int slaveID;
    public int ignoreZhongDu;
    public int ignoreAllKill;
    public int weaponType;
    public string equipName;
    public int moveType;

    /// <summary>
    /// Only rewardId, exp and gold are copied; every other column is read directly from its plain
    /// field. Changing one of the three after Init leaves its ProtectInt copy at the old value.
    /// </summary>
    public void Init()
    {
        protectRewardID = rewardId;
        protectExp = exp;
        protectGold = gold;
    }

    /// <summary>
    /// All three read 0 until Init is called.
    /// </summary>
    public ProtectInt protectRewardID = 0;
    public ProtectInt protectExp = 0;
    public ProtectInt protectGold = 0;
}
