/*
 * Keeps a single, lazily created pool of ParticleCtrl effects. Each created effect gets an
 * actionDestroy callback that either returns it to this pool under its own path or, when flagged
 * destroy, only lowers nowNum. A reused effect is detached, reset, activated and has its particles
 * resumed. A returned effect is moved under cacheRoot, turned off, hidden and reset. Preload and
 * PreloadLogin fill the pool in advance, with smaller counts on low-end devices.
 */
using UnityEngine;

/// <summary>
/// 特效对象池
/// </summary>
public class ParticlePool : ObjectPool<ParticleCtrl>
{
    private static ParticlePool mInstance;

    public static ParticlePool Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new ParticlePool();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Returns null when the prefab is missing, and also returns null when the instance has no
    /// ParticleCtrl component.
    /// </summary>
    protected override ParticleCtrl OnCreateObject(string _path)
    {
        Object _object = Resources.Load(_path);
        if (_object == null)
            return null;
        GameObject node = (Object.Instantiate(_object) as GameObject);
        ParticleCtrl pc = node.GetComponent<ParticleCtrl>();
        if (pc != null)
        {
            // The closure captures _path and pc. When the effect finishes and invokes this
            // callback, it goes back to the pool under the path it was created from. If its
            // destroy flag is set, it only decrements nowNum.
            pc.actionDestroy = delegate(ParticleCtrl _pc)
            {
                if (pc.destroy)
                {
                    --nowNum;
                    return;
                }
                RevertObject(_path, pc);
            };
        }
        return pc;
    }

    protected override void OnResumeObject(ParticleCtrl _object)
    {
        _object.transform.localScale = Vector3.one;
        _object.transform.localRotation = Quaternion.identity;
        _object.transform.localPosition = Vector2.zero;
        _object.transform.parent = null;
        // destroyGO, if assigned, is activated both on reuse and on return.
        if (_object.destroyGO != null)
            _object.destroyGO.SetActive(true);
        Utils.SetActive(_object.transform, true);
        _object.ResumeParticle();
    }

    protected override void OnRevertObject(ParticleCtrl _object)
    {
        _object.transform.parent = cacheRoot.transform;
        _object.TurnOn = false;
        Utils.SetActive(_object.transform, false);
        if (_object.destroyGO != null)
            _object.destroyGO.SetActive(true);
        _object.ResetData();
    }

    protected override void OnDestoryObject(ParticleCtrl _object)
    {
        GameObject.Destroy(_object.gameObject);
    }

    /// <summary>
    /// The count parameter is a target, not an amount to add. Only the shortfall over the objects
    /// already held for the path is created. For example, count 5 with 2 held creates 3, and 5 or
    /// more held creates none. Each new effect is handed straight to RevertObject rather than being
    /// given out.
    /// </summary>
    public void Preload(string _path, int count = 1)
    {
        if (string.IsNullOrEmpty(_path))
            return;
        //预加载特效
        int loadCount = GetPoolNode(_path).count;
        for (int i = loadCount; i < count; i++)
        { 
            ParticleCtrl _object = OnCreateObject(_path);
            //初始化
            RevertObject(_path, _object, false);
        }
    }

    /// <summary>
    /// Both branches preload the same effects. Low-end devices get lower counts, such as Indicator
    /// at 1 instead of 5 and TileBreak at 2 instead of 8, and then return early.
    /// </summary>
    public void PreloadLogin()
    {
        if(Utils.IsLowDevice())
        {
            Preload("Prefabs/Effect/Indicator", 1);
            Preload("Prefabs/Effect/TreasureEffct", 1);
            Preload("Prefabs/Effect/DeathEffect", 1);
            Preload("Prefabs/Effect/TileBreak", 2);
            Preload("Prefabs/Effect/HurtEffect1", 1);
            Preload("Prefabs/Effect/Debuff_Sleep_H", 2);
            Preload("Prefabs/Effect/Buff_HP_H", 1);
            Preload("Prefabs/Effect/Bats", 1);
            Preload("Prefabs/Effect/bathit", 1);
            Preload("Prefabs/Effect/DoorEffect", 1);
            Preload("Prefabs/Effect/DropoutEffect", 1);
            Preload("Prefabs/Effect/zhadan", 1);
            Preload("Effect/Ui/eff_ui_zhuangbei01", 1);
            return;
        }

        Preload("Prefabs/Effect/Indicator", 5);
        Preload("Prefabs/Effect/TreasureEffct", 2);
        Preload("Prefabs/Effect/DeathEffect", 3);
        Preload("Prefabs/Effect/TileBreak", 8);
        Preload("Prefabs/Effect/HurtEffect1", 2);
        Preload("Prefabs/Effect/Debuff_Sleep_H", 5);
        Preload("Prefabs/Effect/Buff_HP_H", 1);
        Preload("Prefabs/Effect/Bats", 1);
        Preload("Prefabs/Effect/bathit", 1);
        Preload("Prefabs/Effect/DoorEffect", 1);
        Preload("Prefabs/Effect/DropoutEffect", 1);
        Preload("Prefabs/Effect/zhadan", 1);
        Preload("Effect/Ui/eff_ui_zhuangbei01", 1);
    }
}
