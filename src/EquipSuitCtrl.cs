/*
 * Combines suit bonuses for one actor from the equipment it wears. UpdataEquipSuit counts pieces
 * per suit id, then gathers the attribute sets and special properties of every suit effect whose
 * piece requirement is met. Those results are stored in this object, and the GetParam queries and
 * GetSuitAddProperty read them between updates. Suit definitions are built on first use and cached
 * by id.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipSuitCtrl
{
    ActorInfo mActorInfo;
    /// <summary>
    /// Caches suit definitions by id; ids whose definition could not be built are not stored, so
    /// they are looked up again on each request.
    /// </summary>
    Dictionary<int, EquipSuitInfo> mDicEquipSuitInfo = new Dictionary<int, EquipSuitInfo>();
    /// <summary>
    /// Piece count per suit id from the most recent update.
    /// </summary>
    Dictionary<int, int> mDicEquipCount = new Dictionary<int, int>();
    AttributeProtectSet mAttributeSet = new AttributeProtectSet();
    List<SpecPropertyInfo> mListSpecPropertyInfo = new List<SpecPropertyInfo>();
    public EquipSuitCtrl(ActorInfo _actor)
    {
        mActorInfo = _actor;
    }
    public EquipSuitInfo GetEquipSuitInfo(int _suitID)
    {
        EquipSuitInfo _info;
        if (!mDicEquipSuitInfo.TryGetValue(_suitID, out _info))
        {
            _info = EquipSuitInfo.NewEquipSuitInfo(_suitID);
            if (_info != null)
            {
                mDicEquipSuitInfo.Add(_suitID, _info);
            }
        }
        return _info;
    }
    protected List<EquipSuitInfo> GetEquipSuitInfoList()
    {
        return new List<EquipSuitInfo>(mDicEquipSuitInfo.Values);
    }

    /// <summary>
    /// Rebuilds all suit results from the given list, clearing the previous counts, attributes and
    /// specials first. _suitAddCount raises every suit's count for effect thresholds only.
    /// </summary>
    public void UpdataEquipSuit(List<EquipItemInfo> _equiplist, int _suitAddCount, WeaponType _nowwt)
    {
        mDicEquipCount.Clear();
        for (int j = 0; j < _equiplist.Count; j++)
        {
            var _info = _equiplist[j];
            if (_info.hasSuit)
            {
                int _count = 0;
                if(mDicEquipCount.TryGetValue(_info.suitInfo.configID, out _count))
                {
                    mDicEquipCount[_info.suitInfo.configID] = _count + 1;
                }
                else
                {
                    mDicEquipCount[_info.suitInfo.configID] = 1;
                }
            }
        }
        mAttributeSet.Clear();
        mListSpecPropertyInfo.Clear();
        foreach (var item in mDicEquipCount)
        {
            var _info = GetEquipSuitInfo(item.Key);
            if (_info != null)
            {
                if (mActorInfo == PlayerInfo.instance)
                {
                    // Fires only for the player actor, and compares the real piece count without
                    // _suitAddCount against the suit's full size.
                    if (item.Value >= _info.suitCount)
                    {
                        EventGenerator.FireEvent(GeneratorType.AchievementUpdate, AchievementType.suit, 1, AchievementUpdateType.add, _info.configID);
                    }
                }
                for (int i = 0; i < _info.suitEffects.Count; i++)
                {
                    // For example, 3 pieces with _suitAddCount 1 count as 4, which meets effects
                    // needing 2 and 4 but not 6; every met effect applies, not only the highest.
                    if (item.Value + _suitAddCount >= _info.suitEffects[i].needCount)
                    {
                        if (_info.suitEffects[i].specInfo != null)
                        {
                            mListSpecPropertyInfo.Add(_info.suitEffects[i].specInfo);
                        }
                        if (_info.suitEffects[i].propertySet != null)
                        {
                            // Attribute bonuses tied to a weapon type apply only while that weapon
                            // type is current, but special properties are added whatever the
                            // weapon.
                            if (_info.suitEffects[i].wType == WeaponType.None || _info.suitEffects[i].wType == _nowwt)
                            {
                                mAttributeSet.AddAttributeProtectSet(_info.suitEffects[i].propertySet);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sums one parameter over the suit special properties of the given type collected by the last
    /// update.
    /// </summary>
    public int GetParam(int _type, SpecPropertyParamType _ptype)
    {
        int _param = 0;
        for (int i = 0; i < mListSpecPropertyInfo.Count; i++)
        {
            if (mListSpecPropertyInfo[i].specType == _type)
            {
                _param += mListSpecPropertyInfo[i].GetParam(_ptype);
            }
        }
        return _param;
    }
    public int GetAbilityParam(int _abilityID, SpecPropertyParamType _ptype)
    {
        int _param = 0;
        for (int i = 0; i < mListSpecPropertyInfo.Count; i++)
        {
            if (mListSpecPropertyInfo[i].specType == (int)SpecPropertyType.ability
                 && mListSpecPropertyInfo[i].abilityID == _abilityID)
            {
                _param += mListSpecPropertyInfo[i].GetParam(_ptype);
            }
        }
        return _param;
    }
    public int GetWeaponParam(int _type, WeaponType _wtype, SpecPropertyParamType _ptype)
    {
        int _param = 0;
        for (int i = 0; i < mListSpecPropertyInfo.Count; i++)
        {
            if (mListSpecPropertyInfo[i].specType == _type)
            {
                if (mListSpecPropertyInfo[i].wType == WeaponType.None
                    || mListSpecPropertyInfo[i].wType == _wtype)
                {
                    _param += mListSpecPropertyInfo[i].GetParam(_ptype);
                }
            }
        }
        return _param;
    }

    /// <summary>
    /// Returns the real piece count from the last update, without _suitAddCount, and 0 for suits
    /// not worn.
    /// </summary>
    public int GetSuitEquipCount(int _suitid)
    {
        int _c = 0;
        if(mDicEquipCount.TryGetValue(_suitid, out _c))
        {
            return _c;
        }
        return 0;
    }

    /// <summary>
    /// Reads the summed suit attribute for one property type from the last update.
    /// </summary>
    public int GetSuitAddProperty(PropertyType _pt)
    {
        return mAttributeSet.GetAttributeValue((int)_pt);
    }

}
