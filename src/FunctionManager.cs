/*
 * Tracks which game functions are unlocked as bits of one int, where bit n stands for the FuncType
 * or GameSettingData id n. Init first sets the bits of settings marked initopen and then ORs in
 * the saved mask, so saved unlocks are kept alongside the config defaults. Events from other
 * managers and level or floor changes call OpenFun, which sets a bit and fires FunOpen the first
 * time that bit is set. GameDataManager calls OnCheckStartOpen after every manager has loaded, to
 * apply the current player level. SaveData queues the mask together with the current file number.
 */
using System.Collections.Generic;
using NFMsg;
using ProtoBuf;
using UnityEngine;

public class FunctionManager : GameDataBase
{
    static FunctionManager Instance;
    /// <summary>
    /// Bit n means function n is open. Ids must lie between 0 and 30, because IsOpenFun tests the
    /// masked value with &gt; 0.
    /// </summary>
    protected int mFunValue;
    public static FunctionManager GetInst()
    {
        return Instance;
    }
    public override void Init()
    {
        Instance = this;
        List<GameSettingData> datas = LoaderManager.Instance.GetAllConfigData<GameSettingData>();
        for (int i = 0; i < datas.Count; i++)
        {
            if (datas[i].initopen > 0)
            {
                // For example, id 3 sets 1 << 3 = 8.
                mFunValue |= 1 << datas[i].id;
            }
        }
        PBDeSerialize<NFMsg.FunctionData>((data) =>
        {
            // The bits are merged with OR, so a function opened by config and absent from the save
            // stays open.
            mFunValue |= data.hashValue;
            if (MainGame.fileNumber != 0 && data.filenumber != MainGame.fileNumber)
            {
                IapManager.fileIsZuobi = true;
            }
        });
    }

    /// <summary>
    /// Runs only after every manager's Init, so PlayerInfo.instance exists by then.
    /// </summary>
    public void OnCheckStartOpen()
    {
        UpdateLevel(PlayerInfo.instance.level);
    }
    
    public override void SaveData()
    {
        NFMsg.FunctionData data = new NFMsg.FunctionData();
        data.hashValue = mFunValue;
        data.filenumber = MainGame.fileNumber;
        ProtobufSave(data);
    }
    public override void Clear()
    {
        mFunValue = 0;
    }


    public override void OnRegisterEvent()
    {
        RegisterEvent(GeneratorType.PlayerAttribute, OnPlayerAttrChange);
        RegisterEvent(GeneratorType.ForgeLearn, OnForgeLearn);
        RegisterEvent(GeneratorType.WorkerAdd, OnWorkerAdd);
        RegisterEvent(GeneratorType.AchievementNewUpdate, OnAchievementNewUpdate);
        RegisterEvent(GeneratorType.HandBookOpen, OnHandBookOpen);
        RegisterEvent(GeneratorType.AbilityActive, OnAbilityActive);
        RegisterEvent(GeneratorType.SlaveAdd, OnSlaveChange);
        
    }

    /// <summary>
    /// For example, with mFunValue 10 (bits 1 and 3), type 3 gives 10 &amp; 8 = 8, which is open,
    /// and type 2 gives 0, which is closed.
    /// </summary>
    public bool IsOpenFun(FuncType _type)
    {
        return (mFunValue & (1 << (int)_type)) > 0;
    }

    /// <summary>
    /// Returns true only when the bit was newly set, so FunOpen fires once for each function.
    /// </summary>
    public bool OpenFun(FuncType _type)
    {
        if (!IsOpenFun(_type))
        {
            mFunValue |= 1 << (int)(_type);
            EventGenerator.FireEvent(GeneratorType.FunOpen, _type);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Events whose arguments are of another type are ignored, as are attributes other than level
    /// and highest floor.
    /// </summary>
    protected void OnPlayerAttrChange(System.EventArgs _e)
    {
        EventArgs<PlayerInfo, PropertyValueParam> e = _e as EventArgs<PlayerInfo, PropertyValueParam>;
        if (e == null)
            return;
        switch (e.param2.propertyName)
        {
            case (PropertyName.Level):
                {
                    UpdateLevel(e.param2.intValue);
                    break;
                }
            case (PropertyName.HighestFloor):
                {
                    UpdateFloor(e.param2.intValue);
                    break;
                }
            default: break;
        }
    }
    protected void OnForgeLearn(System.EventArgs _e)
    {
        OpenFun(FuncType.forge);
    }
    protected void OnWorkerAdd(System.EventArgs _e)
    {
        OpenFun(FuncType.life);
    }

    protected void OnSlaveChange(System.EventArgs _e)
    {
        OpenFun(FuncType.slave);
    }

    protected void OnAchievementNewUpdate(System.EventArgs _e)
    {
        OpenFun(FuncType.achievement);
    }
    protected void OnHandBookOpen(System.EventArgs _e)
    {
        OpenFun(FuncType.handbook);
    }
    private void OnAbilityActive(System.EventArgs _e)
    {
        OpenFun(FuncType.roleSkill);
    }
    /// <summary>
    /// Opens every setting whose needLevel is at or below _level; for example, needLevel 5 at level
    /// 7 opens it. UpdateFloor does the same with needFloor, so a setting opens when either
    /// threshold is met.
    /// </summary>
    protected void UpdateLevel(int _level)
    {
        List<GameSettingData> datas = LoaderManager.Instance.GetAllConfigData<GameSettingData>();
        for (int i = 0; i < datas.Count; i++)
        {
            if (_level >= datas[i].needLevel)
            {
                OpenFun((FuncType)(datas[i].id));
            }
        }
    }

    public void UpdateFloor(int _floor)
    {
        List<GameSettingData> datas = LoaderManager.Instance.GetAllConfigData<GameSettingData>();
        for (int i = 0; i < datas.Count; i++)
        {
            if (_floor >= datas[i].needFloor)
            {
                OpenFun((FuncType)(datas[i].id));
            }
        }
    }
}
