/*
 * Stores hero definitions in a ScriptableObject list. Each HeroData row holds its name, icon,
 * model, a list of weapon ints, animation names and a cost. GetMoveAni picks the movement
 * animation for a weapon type. Init copies cost into costStone, which is 9999 before that call.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class HeroTable : ScriptableObject, IDataList
{
    public List<HeroData> list = new List<HeroData>();

    public IEnumerable GetEnumerator()
    {
        return list;
    }

    public void AddDataObj(object _data)
    {
        list.Add((HeroData)_data);

    }
}

[Serializable]
public class HeroData
{
    public int id;
    public int nameLid;
    public string icon;
    public string model;
    public int cost;
    public List<int> weapon;
    public string throwAni;
    public string openAni;
    public string exAnimPath;

    public string swordMoveAni;
    public string axeMoveAni;
    public string spearMoveAni;
    public string hammerMoveAni;
    public string bishouMoveAni;
    public string doubleSwordMoveAni;
    /// <summary>
    /// For example, WeaponType.Axe returns axeMoveAni. Each of the six listed weapon types returns
    /// its own field, even when that field is null or empty. Any other WeaponType value falls
    /// through to the literal "move".
    /// </summary>
    public string GetMoveAni(WeaponType _type)
    {
        switch (_type)
        {
            case WeaponType.Sword:
                return swordMoveAni;
            case WeaponType.Axe:
                return axeMoveAni;
            case WeaponType.Spear:
                return spearMoveAni;
            case WeaponType.Hammer:
                return hammerMoveAni;
            case WeaponType.Bishou:
                return bishouMoveAni;
            case WeaponType.DoubleSword:
                return doubleSwordMoveAni;
            default:
                return "move";
        }
    }

    public ProtectInt costStone = (ProtectInt)9999;

    public void Init() {
        costStone = (ProtectInt)cost;
    }
}
