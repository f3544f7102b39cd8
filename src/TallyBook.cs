/*
 * Tracks an actor's changing battle state apart from its base data: HP, tile position, status
 * flags and buff effects. SetActor must run first, since the other methods read the actor.
 * ResetActorData copies the actor's base values back in and clears all buffs. Buff bonuses are
 * stored as one combined attribute set, and a per-buff count of stacks lets RemoveBuff subtract
 * the right amount. GetProperty adds these bonuses to the actor's own value.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 笔记本， 记录该actor在战斗中的实时属性
/// </summary>
public class TallyBook
{
    private Actor actor;

    private ProtectInt mCurHp = 0;
    public int curHp
    {
        set
        {
            // HP is clamped at 0, so overkill damage never stores a negative value and isDeath
            // simply tests for 0.
            mCurHp = Mathf.Max(0, value);
        }
        get
        {
            return mCurHp;
        }
    }

    public int curXpos;
    public int curYpos;

    public bool isSpuriousDeath;
    public bool isImmobility;
    public bool counterattack;

    public bool isDeath
    {
        get
        {
            return curHp <= 0;
        }
    }
    public bool drop;//是否已掉落随机战利奖励等

    public bool sleep;//是否睡着
    private AttributeProtectSet mBuffProperty = new AttributeProtectSet();
    private Dictionary<int, int> mDicBuffOverlay = new Dictionary<int, int>();

    /// <summary>
    /// 为 Actor 的 tallybook 对象赋值
    /// </summary>
    /// <param name="_actor">Actor 对象</param>
    public void SetActor(Actor _actor)
    {
        actor = _actor;
        curXpos = actor.xPos;
        curYpos = actor.yPos;
    }

    /// <summary>
    /// 重置 Actor 的属性
    /// </summary>
    public void ResetActorData()
    {
        curXpos = actor.xPos;
        curYpos = actor.yPos;
        curHp = actor.hp;
        isSpuriousDeath = actor.spuriousDeath;
        // immobility is a count; any value above zero makes the actor immobile.
        isImmobility = actor.immobility > 0;
        if (actor.sceneObjType == SceneObjType.Mob)
        {
            Mob mob = actor as Mob;
            sleep = mob.isSleep;
        }
        counterattack = false;
        drop = false;
        // Clearing both buff stores together keeps the stack counts in step with the summed
        // bonuses.
        mBuffProperty.Clear();
        mDicBuffOverlay.Clear();
    }

    public void UpdataWalkable()
    {
        if (PlayerStage.tileMapMng != null)
        {
            PlayerStage.tileMapMng.UpdateRealSceneObj(actor);
        }
    }

    public void RestoreWalkable()
    {
        if (PlayerStage.tileMapMng != null)
        {
            PlayerStage.tileMapMng.UpdateRealSceneObj(actor);
        }
    }

    /// <summary>
    /// 获得 该 Actor 到 _actor 的坐标路径
    /// </summary>
    public List<XyNode> GetToActorPath(Actor _actor)
    {
        // The search starts from the actor's current battle position rather than its map position.
        List<XyNode> path = PlayerStage.Instance.StartPath(_actor, actor.tallyBook.curXpos, actor.tallyBook.curYpos, true);
        // Paths of two points or fewer give null, so callers always get a path with exactly two
        // points or null.
        if (path == null || path.Count <= 2)
        {
            return null;
        }
		//留下2个点  1 用于战斗动画，2用于还原点
        for (int i = path.Count - 2, count = 0; count < i; count++)
        {
            path.RemoveAt(2);
        }
        return path;
    }

	/// <summary>
	/// 获得 Actor 属性
	/// </summary>
	/// <returns>The property.</returns>
	/// <param name="_propertyType">属性类型</param>
	public int GetProperty(PropertyType _propertyType)
	{
		int mValue = actor.GetProperty(_propertyType);
        mValue += mBuffProperty.GetAttributeValue(_propertyType);

        // Only players get the weapon's attack bonus, and only for physical attack.
        if(_propertyType == PropertyType.PhysicalAttack && actor is Player)
        {
            mValue += PlayerInfo.instance.GetWeaponParam(SpecPropertyType.atkAdd, SpecPropertyParamType.intParam);
        }
		return mValue;
	}

    /// <summary>
    /// 获得该Buff的叠加层数
    /// </summary>
    public int GetBuffOverlay(int _buffID)
    {
        int tmpOverlay = 0;
        if (mDicBuffOverlay.TryGetValue(_buffID, out tmpOverlay))
        {
            return tmpOverlay;
        }
        return 0;
    }

    /// <summary>
    /// 添加BUFF属性
    /// </summary>
    public void AddBuffProperty(int _buffId, int _count = 1)
    {
        BuffData tmpBuff = LoaderManager.Instance.GetConfigData<BuffData>(_buffId);
        if (tmpBuff != null)
        {
            AttributeProtectSet tmpBuffAttrSet = new AttributeProtectSet(GameUtils.GetPropertyAttributeSet(tmpBuff.propertyId));
            if (_count > 1)
            {
                // Stacks are added at once: a buff giving +5 attack added with count 3 adds +15
                // and raises the stack count by 3.
                tmpBuffAttrSet.Multiply(_count);
            }
            mBuffProperty.AddAttributeProtectSet(tmpBuffAttrSet);
            mDicBuffOverlay[_buffId] = GetBuffOverlay(_buffId) + _count;
        }
        else
        {
            Debug.LogError("Can't find buffData :" + _buffId);
        }
    }

    public void AddProperty(PropertyType _propertyType, int _value)
    {
        // Direct additions are not counted as buff stacks, so RemoveBuff never removes them; only
        // ResetActorData clears them.
        mBuffProperty.AddAttributeValue((int)_propertyType, _value);
    }

    /// <summary>
    /// 移除BUFF属性
    /// </summary>
    public void RemoveBuff(int _buffID)
    {
        int tmpOverlay = GetBuffOverlay(_buffID);
        if (tmpOverlay > 0)
        {
            BuffData tmpBuff = LoaderManager.Instance.GetConfigData<BuffData>(_buffID);
            if (tmpBuff != null)
            {
                AttributeProtectSet tmpBuffAttrSet = new AttributeProtectSet(GameUtils.GetPropertyAttributeSet(tmpBuff.propertyId));
                // All stacks are removed together: three stacks of a +5 buff subtract 15, and the
                // entry is dropped. There is no way to remove a single stack.
                if (tmpOverlay > 1)
                {
                    tmpBuffAttrSet.Multiply(tmpOverlay);
                }
                mBuffProperty.SubAttributeProtectSet(tmpBuffAttrSet);
                mDicBuffOverlay.Remove(_buffID);
            }
            else
            {
                Debug.LogError("Can't find buffData :" + _buffID);
            }
        }
    }
}
