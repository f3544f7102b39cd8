/*
 * Round holds one own-side round and one opposite-side round and tracks which one is current.
 * Start gives both the same player and check object and enters the starting round. Until Start
 * runs, Run does nothing; after that, each Run call ticks only the current round. ChangeRound
 * switches sides only when the type differs, and it notifies listeners before entering the new
 * round. SetRound enters a round directly, with no callback and no event.
 */
using UnityEngine;
using System;

/// <summary>
/// 回合类
/// </summary>
public class Round
{
    /// <summary> 自身回合 </summary>
    OneselfRound oneselfRound = new OneselfRound();
    /// <summary> 场景回合 </summary>
    OppositeRound oppositeRound = new OppositeRound();
    /// <summary> 是否进入回合制 </summary>
    bool start = false;
    /// <summary> 回合类型 </summary>
    RoundType mRoundType;
    /// <summary>
    /// Read-only view of mRoundType. It is only changed by Start, ChangeRound and SetRound.
    /// </summary>
    public RoundType roundType { get { return mRoundType; } }

    /// <summary> 开始回合制 </summary>
    /// <param name="_player">玩家对象</param>
    /// <param name="_startRound">开始回合类型</param>
    /// <param name="_roundCheck">回合检查类</param>
    public void Start(Player _player, RoundType _startRound, RoundCheck _roundCheck = null)
    {
        // Run checks this flag, so no round is ticked before Start has been called.
        start = true;

        // The check object is optional; without one, both rounds get a null check.
        if (_roundCheck != null)
        {
            _roundCheck.SetData(_player);
        }

        // Both rounds share the one player and check object. Each round is then told its own type,
        // which RoundBase uses to pick its scene scan and the side to switch to.
        oneselfRound.SetPlayer(_player, _roundCheck);
        oneselfRound.roundType = RoundType.OneselfRound;

        oppositeRound.SetPlayer(_player, _roundCheck);
        oppositeRound.roundType = RoundType.OppositeRound;

        // The type is stored before EnterRound, so code running during entry already sees the new
        // current round.
        mRoundType = _startRound;

        if (RoundType.OneselfRound == _startRound)
        {
            oneselfRound.EnterRound();
        }
        else
        {
            oppositeRound.EnterRound();
        }
    }

    public void Run()
    {
        // A type other than the two handled cases is ignored.
        if (start)
        {
            switch (mRoundType)
            {
                case RoundType.OneselfRound:
                    {
                        oneselfRound.RunRound();
                    }
                    break;
                case RoundType.OppositeRound:
                    {
                        oppositeRound.RunRound();
                    }
                    break;
            }
        }
    }

    /// <summary> 设置回合指令 </summary>
    public void SetInstruct(Instruct _instruct)
    {
        // The instruction always goes to the own-side round, with a flag saying whether that round
        // is the current one.
        oneselfRound.SetInstruct(_instruct, roundType == RoundType.OneselfRound);
    }

    /// <summary> 切换到某一回合 </summary>
    public void ChangeRound(RoundType _roundType, Action<RoundType> _roundChange)
    {
        // Asking for the round that is already current does nothing: no callback, no event and no
        // re-entry.
        if (mRoundType != _roundType)
        {
            mRoundType = _roundType;

            switch (mRoundType)
            {
                case RoundType.OneselfRound:
                    {
                        // The order is: caller callback, then the TurnRound event, then
                        // EnterRound, which rescans nearby scene objects.
                        _roundChange?.Invoke(mRoundType);
                        EventGenerator.FireEvent<RoundType>(GeneratorType.TurnRound, RoundType.OneselfRound);
                        oneselfRound.EnterRound();
                    }
                    break;
                case RoundType.OppositeRound:
                    {
                        _roundChange?.Invoke(mRoundType);
                        EventGenerator.FireEvent<RoundType>(GeneratorType.TurnRound, RoundType.OppositeRound);

                        oppositeRound.EnterRound();
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// 设置回合类型(用于加载状态保存)
    /// </summary>
    /// <param name="_roundType">回合类型</param>
    public void SetRound(RoundType _roundType)
    {
        // Unlike ChangeRound, this always re-enters the round, even when the type is unchanged,
        // and fires no TurnRound event.
        mRoundType = _roundType;

        switch (mRoundType)
        {
            case RoundType.OneselfRound:
                {
                    oneselfRound.EnterRound();
                }
                break;
            case RoundType.OppositeRound:
                {
                    oppositeRound.EnterRound();
                }
                break;
        }
    }

    /// <summary>
    /// 获取当前回合的回合类
    /// </summary>
    /// <typeparam name="T">继承自RoundBase的回合类类型</typeparam>
    /// <returns>当前回合类</returns>
    public T GetCurRound<T>() where T : RoundBase
    {
        // The current enum name is compared with the full name of T. For example, T = OneselfRound
        // while the own round is current matches and returns that round. Any other pairing returns
        // null.
        string curRoundName = mRoundType.ToString();
        string getRoundName = typeof(T).FullName;

        if (getRoundName== curRoundName)
        {
            if (RoundType.OneselfRound == mRoundType)
            {
                return oneselfRound as T;
            }
            else
            {
                return oppositeRound as T;
            }
        }
        else
        {
            return default(T);
        }
    }

    /// <summary> 掉落回城 </summary>
    public void DropToScene(string _sceneName)
    {
        // Dropping is handled by whichever round is current.
        switch (roundType)
        {
            case RoundType.OneselfRound:
                {
                    oneselfRound.DropToScene(_sceneName);
                }
                break;
            case RoundType.OppositeRound:
                {
                    oppositeRound.DropToScene(_sceneName);
                }
                break;
        }
    }

    /// <summary> 销毁回合 </summary>
    public void Destroy()
    {
        if (oneselfRound != null)
        {
            oneselfRound.Destroy();
        }
        if (oppositeRound != null)
        {
            oppositeRound.Destroy();
        }
    }
    /// <summary>
    /// 设置在避免死亡的情况下自动战斗
    /// </summary>
    /// <param name="_auto"></param>
    public void SetAutoCombat(bool _auto)
    {
        // Only the own-side round carries the auto-combat flag.
        oneselfRound.autoCombat = _auto;
    }
}
