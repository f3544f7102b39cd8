/*
 * A floor tile that strips the player's buffs and then needs time to recharge. Its remaining
 * cooldown is stored in sceneObjDynamic.intParam. It is shown by tinting the tile's layer-2 colour
 * dark while positive and white at zero. When the player steps onto the tile with no cooldown, it
 * starts a 20-round cooldown and removes the player's buffs tagged with sceneObjData.relevanceID.
 * Each of the player's own rounds spent off the tile lowers the cooldown by one.
 */
using UnityEngine;
using System;

public class ClearBuff : FloorBase
{
    protected override void OnInit()
    {
        base.OnInit();
        // The tint is restored from the saved cooldown, so a reloaded tile shows its current
        // state.
        if (sceneObjDynamic.intParam > 0)
        {
            int txileX, txileY;
            Utils.CoordinationToTileXY(xPos, yPos, out txileX, out txileY);
            PlayerStage.tileMapMng.tileMap.SetTileColor(txileX, txileY, 2, new Color(0.2f, 0.2f, 0.2f));
        }
        else
        {
            int txileX, txileY;
            Utils.CoordinationToTileXY(xPos, yPos, out txileX, out txileY);
            PlayerStage.tileMapMng.tileMap.SetTileColor(txileX, txileY, 2, Color.white);
        }
        // This subscribes to a static event, so Destroy unsubscribes to keep a destroyed tile from
        // reacting to later moves.
        TileMapManager.sceneObjCoordinateChange += PlayerCoordinateChange;
        RegisterEvent(GeneratorType.TurnRound, OnTurnRound);
    }

    public override void Destroy()
    {
        base.Destroy();
        TileMapManager.sceneObjCoordinateChange -= PlayerCoordinateChange;
    }

    public int buffRound
    {
        get
        {
            return (int)sceneObjDynamic.intParam;
        }
        set
        {
            // The value is clamped at zero, so further decrements stop at 0. The tint is only
            // redrawn when the stored value actually changes.
            int nv = Mathf.Max(value, 0);
            if (sceneObjDynamic.intParam != nv)
            {
                sceneObjDynamic.intParam = (ProtectInt)nv;

                int txileX, txileY;
                Utils.CoordinationToTileXY(xPos, yPos, out txileX, out txileY);
                var tileMap = PlayerStage.tileMapMng.tileMap;
                if (sceneObjDynamic.intParam > 0)
                {
                    tileMap.SetTileColor(txileX, txileY, 2, new Color(0.2f, 0.2f, 0.2f));
                }
                else
                {
                    tileMap.SetTileColor(txileX, txileY, 2, Color.white);
                }
            }
        }
    }


    void PlayerCoordinateChange(SceneObj _sceneobj, int _lastX, int _lastY)
    {
        // Only a charged tile, with a cooldown of 0, reacts to a move.
        if (buffRound > 0)
        {
            return;
        }
        if (_sceneobj.sceneObjType != SceneObjType.Player)
        {
            return;
        }
        if (_sceneobj.xPos == this.xPos && _sceneobj.yPos == this.yPos)
        {
            //清除buff
            this.buffRound = 20;
            PlayerStage.Instance.player.RemoveBuffByTag(sceneObjData.relevanceID);
        }
    }

    private void OnTurnRound(EventArgs _e)
    {
        EventArgs<RoundType> arg = _e as EventArgs<RoundType>;
        if (arg == null)
        {
            return;
        }
        if (arg.param1 == RoundType.OneselfRound)
        {
            var player = PlayerStage.Instance.player;
            if (player == null)
            {
                return;
            }
            // Rounds spent standing on the tile do not count down, so a cooldown of 20 needs 20 of
            // the player's own rounds elsewhere.
            if (player.xPos != xPos || player.yPos != yPos)
            {
                buffRound--;
            }
        }
    }
}
