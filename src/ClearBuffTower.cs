/*
 * A tower that, when UseBuff is called while charged, removes the player's buffs tagged with
 * sceneObjData.relevanceID and starts a 20-round cooldown. The cooldown lives in
 * sceneObjDynamic.intParam. UpdateBuffTower shows a pooled particle effect at the sprite's put
 * point while charged and returns it to the pool while cooling down. Every one of the player's own
 * rounds counts down, wherever the player stands.
 */
using System;
using UnityEngine;

public class ClearBuffTower : TileAssembly
{
    //粒子
    ParticleCtrl mParticleCtrl;
    SpriteCanvas spriteCanvas;

    protected override void OnInit()
    {
        base.OnInit();

        // This has to be set before UpdateBuffTower, which reads its put point.
        spriteCanvas = canvas as SpriteCanvas;

        UpdateBuffTower();

        RegisterEvent(GeneratorType.TurnRound, OnTurnRound);
    }

    public override void Destroy()
    {
        base.Destroy();

        // Hands back the charged-state effect if one is showing.
        PoolCtrl.Revert(mParticleCtrl);
        mParticleCtrl = null;
    }

    public void UseBuff()
    {
        if (this.buffRound <= 0)
        {
            //清除buff
            this.buffRound = 20;
            PlayerStage.Instance.player.RemoveBuffByTag(sceneObjData.relevanceID);
        }
    }

    /// <summary>
    /// True when charged, that is, when the cooldown is 0.
    /// </summary>
    public bool hasBuff
    {
        get
        {
            return this.buffRound <= 0;
        }
    }

    protected int buffRound
    {
        get
        {
            return (int)sceneObjDynamic.intParam;
        }
        set
        {
            // The value is clamped at zero; the effect is only updated when the stored value
            // changes.
            int nv = Mathf.Max(value, 0);
            if (sceneObjDynamic.intParam != nv)
            {
                sceneObjDynamic.intParam = (ProtectInt)nv;

                UpdateBuffTower();
            }
        }
    }

    protected void UpdateBuffTower()
    {
        if (buffRound <= 0)
        {
            // The null check keeps a second effect from being taken while one is already showing.
            if (mParticleCtrl == null)
            {
                mParticleCtrl = ParticlePool.Instance.GetObject(spriteDef.effectPath);
                mParticleCtrl.TurnOn = true;
                mParticleCtrl.SetObstacleLayer(xPos, yPos, CanvasWeight.Weight2);
                Utils.SetTransParent(mParticleCtrl.gameObject, canvas.transform);
                mParticleCtrl.transform.localPosition = spriteCanvas.GetPutPoint();
            }
        }
        else
        {
            if (mParticleCtrl != null)
            {
                PoolCtrl.Revert(mParticleCtrl);
                mParticleCtrl = null;
            }
        }
    }

    void OnTurnRound(EventArgs _e)
    {
        EventArgs<RoundType> arg = _e as EventArgs<RoundType>;
        if (arg == null)
        {
            return;
        }
        if (arg.param1 == RoundType.OneselfRound)
        {
            this.buffRound--;
        }
    }
}
