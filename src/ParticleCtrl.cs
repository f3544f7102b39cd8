using System;
using UnityEngine;
/// <summary>
/// 特效控制: a pooled particle effect. TurnOn plays it; after duration it ends by itself and goes back to its
/// pool through actionDestroy. A duration of zero (or Mathf.Epsilon) plays until the owner reverts it.
/// </summary>
public class ParticleCtrl : CanvasRender
{
    public float duration;                      //持续时间
    public bool destroy;                        //结束后销毁, 不回池
    public GameObject destroyGO;                //命中时隐藏的部分
    public Action<ParticleCtrl> actionDestroy;  //结束回调, 由对象池设置

    ParticleSystem[] mParticles;
    float mDefDuration;
    bool mTurnOn;
    float mStartTime;

    protected override void Awake()
    {
        base.Awake();
        mParticles = gameObject.GetComponentsInChildren<ParticleSystem>(true);
        mDefDuration = duration;
    }

    public bool TurnOn
    {
        get { return mTurnOn; }
        set
        {
            mTurnOn = value;
            mStartTime = Time.time;
            for (int i = 0; i < mParticles.Length; i++)
            {
                if (value)
                {
                    mParticles[i].Play();
                }
                else
                {
                    mParticles[i].Stop();
                }
            }
        }
    }

    void Update()
    {
        if (mTurnOn && duration > Mathf.Epsilon && Time.time - mStartTime >= duration)
        {
            DestroyParticle();
        }
    }

    /// <summary>
    /// 命中: the flying part disappears; the rest stays until the effect is returned.
    /// </summary>
    public void Strike()
    {
        if (destroyGO != null)
        {
            destroyGO.SetActive(false);
        }
    }

    /// <summary>
    /// 结束特效: stops it and hands it back to its pool, or destroys it when destroy is set.
    /// </summary>
    public void DestroyParticle()
    {
        TurnOn = false;
        if (actionDestroy != null)
        {
            actionDestroy(this);
        }
        if (destroy)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Called when taken from the pool: the particles start over from nothing.
    /// </summary>
    public void ResumeParticle()
    {
        for (int i = 0; i < mParticles.Length; i++)
        {
            mParticles[i].Clear();
        }
        mStartTime = Time.time;
    }

    /// <summary>
    /// The duration a caller set goes back to the prefab's.
    /// </summary>
    public override void ResetData()
    {
        base.ResetData();
        duration = mDefDuration;
    }
}
