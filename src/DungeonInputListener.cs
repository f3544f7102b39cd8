/*
 * Turns left mouse clicks in the dungeon into player commands for the shared round. Update ignores
 * input while filtered, without a follow camera, with click-to-move off, over UI, or under a
 * MiLuanImpact buff, and otherwise maps the clicked background point to a tile. ClickPoint prefers
 * interacting with an object on that tile, and if none matches it issues a move and shows a walk
 * marker.
 */
using System.Collections.Generic;
using UnityEngine;

public class DungeonInputListener : InputListener
{
    private Player player;
    /// <summary>
    /// Must be assigned before any click or UseItem call, since every command goes through its
    /// SetInstruct.
    /// </summary>
    public Round round;
    public bool filterEvent = false;

    public DungeonInputListener(Player _player) : base()
    {
        // The base constructor has already run OnInit at this point, so an OnInit override still
        // sees player as null.
        player = _player;
    }

    public override void OnInit()
    {
        base.OnInit();
    }


    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void Update()
    {
        if (filterEvent) { return; }
        if (FollowCamera.Instance == null)
            return;
        if (!GameSetting.moveClickOpen || UIManager.RaycastUI(Input.mousePosition))
        {
            return;
        }
        if (player.GetBuffImpact<MiLuanImpact>() != null)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit hitInfo;
            if (Physics.Raycast(FollowCamera.Instance.followCamera.ScreenPointToRay(Input.mousePosition), out hitInfo, 100, LayerManager.backgroundLayerMask))
            {
                int x, y;
                tileMapMng.tileMap.GetTileCoordinate(hitInfo.point, out x, out y);
                ClickPoint(x, y);
            }
        }
    }

    private void Indicator(int x, int y)
    {
        // Checks the player held by PlayerStage, and shows no marker on the player's own tile or
        // on a tile it cannot walk to.
        if (PlayerStage.Instance.player.xPos == x && PlayerStage.Instance.player.yPos == y)
        {
            return;
        }
        if (tileMapMng.CanWalk(PlayerStage.Instance.player, x, y))
        {
            Vector3 pos = tileMapMng.tileMap.CoordinateToPostion(x, y);
            ParticleCtrl p = ParticlePool.Instance.GetObject("Prefabs/Effect/Indicator");
            p.SetObstacleLayer(x, y, CanvasWeight.Weight1);
            p.duration = 0.8f;
            p.TurnOn = true;
            Utils.SetTransParent(p.gameObject, tileMapMng.tileMap.gameObject);
            p.transform.position = pos;
        }
    }

    private void ClickPoint(int x, int y)
    {
        // The first listed object of an interactive type wins and ends the search, so a tile
        // holding several such objects resolves in list order.
        List<SceneObj> cur_objs = PlayerStage.Instance.GetSceneObjs(x, y, 3);
        if (cur_objs != null)
        {
            for (int i = 0; i < cur_objs.Count; i++)
            {
                if (cur_objs[i].sceneObjType == SceneObjType.Mob || cur_objs[i].sceneObjType == SceneObjType.Breaker || cur_objs[i].sceneObjType == SceneObjType.Treasure
                    || cur_objs[i].sceneObjType == SceneObjType.Portal || cur_objs[i].sceneObjType == SceneObjType.Buff || cur_objs[i].sceneObjType == SceneObjType.Exit || cur_objs[i].sceneObjType == SceneObjType.MPWell || cur_objs[i].sceneObjType == SceneObjType.NPC)
                {
                    Instruct instruct = new Instruct();
                    instruct.type = InstructType.Interaction;
                    instruct.curSceneObj = cur_objs[i];
                    round.SetInstruct(instruct);
                    return;
                }
            }
        }

        // Reached only when no interactive object matched; a move is issued only if this query
        // finds an object on the tile.
        if (PlayerStage.Instance.GetSceneObj(x, y, 1) != null)
        {
            MoveTo(x, y);
            this.Indicator(x, y);
        }
    }

    /// <summary>
    /// 点击移动点
    /// </summary>
    private void MoveTo(int _x, int _y)
    {
        Instruct instruct = new Instruct();
        instruct.type = InstructType.Move;
        instruct.xPos = _x;
        instruct.yPos = _y;
        round.SetInstruct(instruct);
    }

    public void UseItem(ItemInfo _itemInfo)
    {
        Instruct instruct = new Instruct();
        instruct.type = InstructType.Item;
        instruct.itemInfo = _itemInfo;
        round.SetInstruct(instruct);
    }
}
