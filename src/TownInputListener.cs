/*
 * Turns town-scene input into player actions run by one shared ThingNode. Mouse clicks and
 * direction buttons are resolved to a scene object or a tile. Objects are dispatched through the
 * mouseDownInteractive handlers registered in OnInit, and tiles become a pathfinding move. Each
 * handler builds pooled nodes, either an action at once when adjacent or a move followed by the
 * action, and passes them to thingNode.ExecuteNode. Update must run every frame, because it
 * advances thingNode. CanExecuteMoveOrItem and CanExecuteInteractive decide from thingNode's lock,
 * completion and thingType whether a new command may replace the current one.
 */
using UnityEngine;
using System.Collections.Generic;

public class TownInputListener : InputListener
{
    private Player player;
    /// <summary>
    /// The single executor for all commands. Each command sets thingType before executing, and the
    /// rule methods read that type to accept or refuse the next input.
    /// </summary>
    public ThingNode thingNode
        = new ThingNode();
    /// <summary>
    /// The same handler serves both direction events. OnDestroy removes both, so a destroyed
    /// listener stops receiving them.
    /// </summary>
    public TownInputListener(Player _player)
    {    
        player = _player;  
        player.actionDirectionOpMove += OnDirectionOpMove;
        player.actionDirectionOpPress += OnDirectionOpMove;
    }
    /// <summary>
    /// Only these object types react to clicks or direction input; objects of any other type are
    /// skipped by the dispatch in Update and OnDirectionOpMove.
    /// </summary>
    public override void OnInit()
    {
        base.OnInit();
        mouseDownInteractive[SceneObjType.Breaker] = OnInteractiveBreaker;
        mouseDownInteractive[SceneObjType.Treasure] = OnInteractiveTreasure;
        mouseDownInteractive[SceneObjType.NPC] = OnInteractiveNpc;
        mouseDownInteractive[SceneObjType.Portal] = OnInteractivePortal;
        mouseDownInteractive[SceneObjType.TileTrigger] = OnInteractiveTile;
        mouseDownInteractive[SceneObjType.Carrying] = OnInteractiveCarring;
    }
    public override void OnDestroy()
    {
        base.OnDestroy();
        player.actionDirectionOpMove-= OnDirectionOpMove;
        player.actionDirectionOpPress -= OnDirectionOpMove;
    }
    /// <summary>
    /// Marks the command as item use and runs the drop node without the rule checks, so it is not
    /// refused the way UseItem or MoveTo can be.
    /// </summary>
    public void DropToScene(string _sceneName)//释放exit脚本时
    {
        thingNode.thingType  = ThingNodeType.useItem;
        var dropNode = NodePool.GetNode<PlayerDropNode>();
        dropNode.SetActor(player);
        dropNode.dropSceneName = _sceneName;
        thingNode.ExecuteNode(dropNode);
    }
    public override void Update()
    {
        //可能是场景关了的情况
        if(FollowCamera.Instance == null ) return;
        // Advances the current command before the UI check, so queued actions keep running while
        // the pointer is over UI.
        thingNode.RunNode();
        //UI挡板
        if (UIManager.RaycastUI(Input.mousePosition))
        {
            return;
        }
        //点击操作
        if (Input.GetMouseButtonDown(0))
        {
            //与交互关联的操作
            RaycastHit[] hitInfos =  Physics.RaycastAll(FollowCamera.Instance.followCamera.ScreenPointToRay(Input.mousePosition), 100, LayerManager.InteractionMask() );
            List<CanvasRender> entitys = new List<CanvasRender>();
            if (hitInfos != null && hitInfos.Length != 0)
            {
                for(int i=0;i< hitInfos.Length;++i)
                {
                    CanvasRender entityView = (hitInfos[i].collider.gameObject.GetComponent<CanvasRender>());
                    if (entityView != null)
                    {
                        entitys.Add(entityView);
                    }
                }
                if(entitys.Count > 0 )
                {
                    // Orders hits by ascending y, then x. Hits at (y 2, x 5), (y 2, x 1) and (y 0,
                    // x 9) are ordered (0, 9), (2, 1), (2, 5).
                    entitys.Sort((CanvasRender a,CanvasRender b) =>{
                          if(a.y != b.y) return a.y.CompareTo(b.y);
                          return a.x.CompareTo(b.x);
                    });
                    // The first entity with a scene object of a registered type handles the click
                    // and ends it. The rest are skipped, and the background raycast below runs
                    // only if none matched.
                    for(int i = 0; i < entitys.Count; i++)
                    {   
                        if(entitys[i].sceneObj != null)
                        {
                            SceneObjType objType = entitys[i].sceneObj.sceneObjType;
                            if(mouseDownInteractive.ContainsKey(objType))
                            {
                                mouseDownInteractive[objType](entitys[i].sceneObj);
                                return;
                                
                            }
                        }
                    }
                      
                }
            }
            //无交互关联，判定为行走
             RaycastHit hit;
             if (Physics.Raycast(FollowCamera.Instance.followCamera.ScreenPointToRay(Input.mousePosition), out hit,100, LayerManager.backgroundLayerMask)) 
             {
                int _x, _y;
                tileMapMng.tileMap.GetTileCoordinate(hit.point, out _x, out _y);
                
                // A Portal found on the clicked tile is handled as a portal interaction, even
                // though its own collider was not hit.
                SceneObj scObj = tileMapMng.GetSceneObj(1, _x, _y);
                if( scObj != null && scObj.sceneObjType == SceneObjType.Portal)
                {
                    if(mouseDownInteractive.ContainsKey(scObj.sceneObjType))
                    {
                        mouseDownInteractive[scObj.sceneObjType](scObj);
                    }
                }
                else
                {
                    // Any other background click clears the current target and starts a plain
                    // move.
                    Target.ClearTarget();
                    ClickMove(hit.point);
                }
                   
                  
              }
        }
    }
    //使用道具操作
    public void UseItem(ItemInfo _itemInfo)
    {
        if(!CanExecuteMoveOrItem())
        {
            return ;
        }
        player.StopMove();
        thingNode.ResetData();
        thingNode.thingType = ThingNodeType.useItem;
        switch(_itemInfo.itemSubType)
        {
            case ItemSubType.Blood:
                UseBlood(_itemInfo);
                break;
            case ItemSubType.Floor:
                PaveItem(_itemInfo);
                break;
            case ItemSubType.Shovel:
                KnockTile(_itemInfo);
                break;
            default:
                GameNotice.ShowNotcie(50);
                break;
        }
    }
    /// <summary>
    /// 空白处点击移动
    /// </summary>
    /// <param name="point"></param>
    private void ClickMove(Vector3 point)
    {
        int _x,_y;
        tileMapMng.tileMap.GetTileCoordinate(point, out _x, out _y);
        MoveTo(_x,_y);
        //Indicator and move
        if(CanExecuteMoveOrItem())
            Indicator(point);
    }
    /// <summary>
    /// No marker is shown for the player's own tile or for a tile the player cannot walk on. The
    /// marker comes from the particle pool, lasts 0.8 s and is parented to the tile map at the
    /// tile's position.
    /// </summary>
    private void Indicator(Vector3 vector)
    {
        int x, z;
        tileMapMng.tileMap.GetTileCoordinate(vector, out x, out z);
        if (PlayerStage.Instance.player.xPos == x && PlayerStage.Instance.player.yPos == z)
        {
            return;
        }

      
        if (tileMapMng.CanWalk(PlayerStage.Instance.player, x, z))
        {
            Vector3 pos = tileMapMng.tileMap.CoordinateToPostion(x, z);

            ParticleCtrl a = ParticlePool.Instance.GetObject("Prefabs/Effect/Indicator");
            a.SetObstacleLayer(x,z,CanvasWeight.Weight1);
            a.duration = 0.8f;
            a.TurnOn = true;
            Utils.SetTransParent(a.gameObject, tileMapMng.tileMap.gameObject);
            a.transform.position = pos;
        }
    }
    //查询path和行走
    private void MoveTo(int _x,int _y)
    {
        if ( !CanExecuteMoveOrItem())
        {
            return ;
        }
        thingNode.thingType = ThingNodeType.moveTo;
        List<XyNode> path = PlayerStage.Instance.StartPath(player, _x,_y);
        if(path != null )
        {
            var node = NodePool.GetNode<MoveNode>();
            node.SetPath(player, path);
            thingNode.ExecuteNode(node);
        }
    }
    #region "点击交互"
    //击打箱子的交互操作
    private void OnInteractiveBreaker(SceneObj _sceneObj)
    {
        Breaker _breaker = _sceneObj as Breaker;
        if (_breaker.isBreak)
            return;
        if (!CanExecuteInteractive(_breaker))
            return ;
        if(Utils.GetCoordinateDistance(_sceneObj.xPos,player.xPos,_sceneObj.yPos,player.yPos)<=1)
        {//与箱子邻近
         //执行动作
            if(!player.isMoving)
            {
                _breaker.CurveScale();
                thingNode.thingType = ThingNodeType.interactive;

                var andNode = NodePool.GetNode<AndSequenceNode>();
                //1.1 等待移动操作完成
                WaitForMoveEnd waitNode = NodePool.GetNode<WaitForMoveEnd>();
                waitNode.SetActor(player, thingNode);
                andNode.AddNode(waitNode);

                //1.2 执行击打节点
                var breakerNode = NodePool.GetNode<BreakerNode>();
                breakerNode.SetBreaker(player, _breaker, thingNode);
                andNode.AddNode(breakerNode);
                thingNode.ExecuteNode(andNode);
            }
        }
        else
        {
           
            _breaker.CurveScale();
            //行走并且击打
            thingNode.thingType = ThingNodeType.interactive;
            List<XyNode> path = PlayerStage.Instance.StartPath(player, _sceneObj);
            if (path != null)
            {
                var andNode = NodePool.GetNode<AndSequenceNode>();
                //1.1 执行移动节点
                var node = NodePool.GetNode<MoveNode>();
                node.SetPath(player, path);
                andNode.AddNode(node);
                //1.2 执行击打节点
                var breakerNode = NodePool.GetNode<BreakerNode>();
                breakerNode.SetBreaker(player,_breaker, thingNode);
                andNode.AddNode(breakerNode);
                thingNode.ExecuteNode(andNode);
            }
        }   
        
    }
    //点击宝箱的交互操作
    private void OnInteractiveTreasure(SceneObj _sceneObj)
    {
        Treasure _treasure = _sceneObj as Treasure;
        if (_treasure.isOpen)
            return;
        if (!CanExecuteInteractive(_treasure))
            return ;
        if(Utils.GetCoordinateDistance(_sceneObj.xPos, player.xPos, _sceneObj.yPos, player.yPos) <= 1)
        {
            //执行动作
            if(!player.isMoving)
            {
                _treasure.CurveScale();
                thingNode.thingType = ThingNodeType.interactive;

                var andNode = NodePool.GetNode<AndSequenceNode>();
                //1.1 等待移动操作完成
                WaitForMoveEnd waitNode = NodePool.GetNode<WaitForMoveEnd>();
                waitNode.SetActor(player, thingNode);
                andNode.AddNode(waitNode);

                OpenTreasureNode openNode = NodePool.GetNode<OpenTreasureNode>();
                openNode.SetOpen(player, _treasure);
                andNode.AddNode(openNode);
                thingNode.ExecuteNode(andNode);
            }
        }
        else
        {
           
            _treasure.CurveScale();
            thingNode.thingType = ThingNodeType.interactive;
            List<XyNode> path = PlayerStage.Instance.StartPath(player, _sceneObj);
            if (path != null)
            {
                var andNode = NodePool.GetNode<AndSequenceNode>();
                //1.1 执行移动节点
                var node = NodePool.GetNode<MoveNode>();
                node.SetPath(player, path);
                andNode.AddNode(node);
                //1.2 执行开箱子节点
                OpenTreasureNode openNode = NodePool.GetNode<OpenTreasureNode>();
                openNode.SetOpen(player, _treasure);
                andNode.AddNode(openNode);
                thingNode.ExecuteNode(andNode);
            }
        }   
        
    }
    //触发NPC动作
    private void OnInteractiveNpc(SceneObj _sceneObj)
    {
        if (!CanExecuteInteractive(_sceneObj))
            return ;
        if(Utils.GetCoordinateDistance(_sceneObj.xPos, player.xPos, _sceneObj.yPos, player.yPos) <= 1)
        {
            //执行动作
            if(!player.isMoving)
            {
                _sceneObj.CurveScale();
                thingNode.thingType = ThingNodeType.interactive;

                var andNode = NodePool.GetNode<AndSequenceNode>();
                //1.1 等待移动操作完成
                WaitForMoveEnd waitNode = NodePool.GetNode<WaitForMoveEnd>();
                waitNode.SetActor(player, thingNode);
                andNode.AddNode(waitNode);

                //1.2 执行对话节点
                var node = NodePool.GetNode<DialogToNPCNode>();
                node.SetNpc(player, _sceneObj as NPC);
                andNode.AddNode(node);
                thingNode.ExecuteNode(andNode);
            }
                
        }
        else
        {
           
            _sceneObj.CurveScale();
            thingNode.thingType = ThingNodeType.interactive;
            List<XyNode> path = PlayerStage.Instance.StartPath(player, _sceneObj);
            if (path != null)
            {
                var andNode = NodePool.GetNode<AndSequenceNode>();
                //1.1 执行移动节点
                var node = NodePool.GetNode<MoveNode>();
                node.SetPath(player, path);
                andNode.AddNode(node);
                //1.2 执行对话节点
                var dialogNode = NodePool.GetNode<DialogToNPCNode>();
                dialogNode.SetNpc(player, _sceneObj as NPC);
                andNode.AddNode(dialogNode);
                thingNode.ExecuteNode(andNode);
            }
            
        }
    }
    //出入口交互
    private void OnInteractivePortal(SceneObj _sceneObj)
    {
        if(!CanExecuteInteractive(_sceneObj))
            return ;
        _sceneObj.CurveScale();
        thingNode.thingType = ThingNodeType.interactive;
        //邻近直接交互
        if(Mathf.Abs(player.xPos-_sceneObj.xPos) + Mathf.Abs(player.yPos-_sceneObj.yPos)  == 1)
        {
            var node = NodePool.GetNode<PortalTransferNode>();
            node.StePortal(_sceneObj as Portal);
            thingNode.ExecuteNode(node);
        }
        else
        {
            List<XyNode> path = PlayerStage.Instance.StartPath(player, _sceneObj);
            if(path != null)
            {
                var andNode = NodePool.GetNode<AndSequenceNode>();
                var node = NodePool.GetNode<MoveNode>();
                node.SetPath(player, path);
                andNode.AddNode(node);

                var endNode = NodePool.GetNode<PortalTransferNode>();
                endNode.StePortal(_sceneObj as Portal);
                andNode.AddNode(endNode);
                thingNode.ExecuteNode(andNode);
            }
        }
    }
    //TILE交互
    private void OnInteractiveTile(SceneObj _sceneObj)
    {
        if(!CanExecuteInteractive(_sceneObj))
            return ;
        thingNode.thingType = ThingNodeType.interactive;
        MoveTo(_sceneObj.xPos,_sceneObj.yPos);
    }
    /// <summary>
    /// Same flow as the breaker, with a carrying node as the action; the node also receives
    /// thingNode.
    /// </summary>
    public void OnInteractiveCarring(SceneObj _sceneObj)
    {
        if (!CanExecuteInteractive(_sceneObj))
            return;
       
        if (Utils.GetCoordinateDistance(_sceneObj.xPos, player.xPos, _sceneObj.yPos, player.yPos) <= 1)
        {
            //执行动作
            if (!player.isMoving)
            {
                _sceneObj.CurveScale();
                thingNode.thingType = ThingNodeType.interactive;

                var andNode = NodePool.GetNode<AndSequenceNode>();
                //1.1 等待移动操作完成
                WaitForMoveEnd waitNode = NodePool.GetNode<WaitForMoveEnd>();
                waitNode.SetActor(player, thingNode);
                andNode.AddNode(waitNode);

                //1.2 执行搬运节点
                var carryingNode = NodePool.GetNode<CarryingNode>();
                carryingNode.SetCarrying(_sceneObj as Carrying,thingNode);
                andNode.AddNode(carryingNode);

                thingNode.ExecuteNode(andNode);
            }
        }
        else
        {//点击后并不与箱子邻近,执行动作
           
            _sceneObj.CurveScale();
            thingNode.thingType = ThingNodeType.interactive;
            List<XyNode> path = PlayerStage.Instance.StartPath(player, _sceneObj);
            if (path != null)
            {
                var andNode = NodePool.GetNode<AndSequenceNode>();
                //1.1 执行移动节点
                var node = NodePool.GetNode<MoveNode>();
                node.SetPath(player, path);
                andNode.AddNode(node);
                //1.2 执行搬运节点
                var carryingNode = NodePool.GetNode<CarryingNode>();
                carryingNode.SetCarrying(_sceneObj as Carrying, thingNode);
                andNode.AddNode(carryingNode);
                thingNode.ExecuteNode(andNode);
            }
        }
    }
    /// <summary>
    /// Uses the first bag item with config id 6 through UseItem, so the same rules apply; an empty
    /// list does nothing.
    /// </summary>
    public void OnInteractiveGravel(SceneObj _sceneObj)
    {
        var lst = BagManager.GetInst().GetItemInfobyConfigId(6);
        if (lst.Count > 0)
        {
            UseItem(lst[0]);
        }

    }
    #endregion
    #region "UseItem"
    //使用道具
    private void UseBlood(ItemInfo _itemInfo)
    {
        GameUtils.OnUseItem(_itemInfo, 1);
        BagManager.GetInst().RemoveItemByConfigId(_itemInfo.configId);
    }
    private void PaveItem(ItemInfo _itemInfo)
    {
        thingNode.thingType = ThingNodeType.useItem;
        var node = NodePool.GetNode<PaveTileNode>();
        node.SetItemInfo(_itemInfo);
        thingNode.ExecuteNode(node);
    }
    private void KnockTile(ItemInfo _itemInfo)
    {
        thingNode.thingType = ThingNodeType.useItem;
        var node = NodePool.GetNode<KnockNode>();
        node.SetItemInfo(_itemInfo);
        thingNode.ExecuteNode(node);
    }
    private void PaveBomb(ItemInfo _itemInfo)
    {
        thingNode.thingType = ThingNodeType.useItem;
        var node = NodePool.GetNode<PaveBombNode>();
        node.SetItemInfo(_itemInfo);
        thingNode.ExecuteNode(node);
    }
    private void PaveTurret(ItemInfo _itemInfo)
    {
        thingNode.thingType = ThingNodeType.useItem;
        var node = NodePool.GetNode<PaveTurretNode>();
        node.SetItemInfo(_itemInfo);
        thingNode.ExecuteNode(node);
    }
    #endregion
    #region "规则"
    //是否可以执行移动指令
    private bool CanExecuteMoveOrItem()
    {
        if (thingNode.lockThing )
        {
            return false;
        }
        if ( thingNode.CompleteThing()|| thingNode.thingType != ThingNodeType.useItem)
        {
            return true;
        }
        return false;
    }
    //是否可以执行非移动指令
    private bool CanExecuteInteractive(SceneObj _sceneobj)
    {
        if (thingNode.lockThing)
        {
            return false;
        }
        //任务全部完成，有新指令输入
        if(thingNode.CompleteThing())
        {
            return true;
        }
        //正在执行使用道具命令
        if (thingNode.thingType == ThingNodeType.useItem)
        {
            return false;
        }
        //不需要完成状态下的切换
        if (thingNode.thingType != ThingNodeType.interactive)
        {
            return true;
        }
        if (thingNode.sceneObj != _sceneobj)
        {
            thingNode.sceneObj = _sceneobj;
            return true;
        }
        return false;
    }
    #endregion
    #region "处理按钮事件"
    /// <summary>
    /// The target tile is the player's position plus the direction's offsets: a player at (5, 5)
    /// with offsets 1 and 0 targets (6, 5). An object there is handled by its registered handler,
    /// or ignored if its type has none, and the player does not move. An empty tile becomes a move.
    /// </summary>
    protected void OnDirectionOpMove(MoveDirection _dir)
    {
        int destx = player.xPos + FindPath.dX[(int)_dir];
        int destY = player.yPos + FindPath.dY[(int)_dir];
        SceneObj scObj = PlayerStage.Instance.GetSceneObj(destx,destY,3);
        if (scObj != null)
        {
            if (mouseDownInteractive.ContainsKey(scObj.sceneObjType))
            {
                mouseDownInteractive[scObj.sceneObjType](scObj);
            }
        }
        else
        {
            MoveTo(destx, destY);
        }

    }
    #endregion
}
