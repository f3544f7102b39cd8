/*
 * A collection of pooled performance nodes, most of them configured through a setter before they
 * run, that stage one piece of gameplay each: bullets, falls, teleports, spawns, captures, effects
 * and waits. Some nodes start asynchronous work in OnEnter (curves, animations, bullet flights,
 * timers) and mark actionResult as Success from its completion callback. Others answer from
 * OnExcute, returning Running until a time check passes or Success at once. ResetData overrides
 * clear the stored actors and objects, so a node returned through NodePool.ReplacePool carries no
 * references into its next use. ZheSheNode and AndSequenceNode are composites that drive the child
 * nodes in cmdList, in parallel and in order respectively.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fires a bullet from the turret's current arrows toward the tile attackRange steps away in
/// moveDir. As the bullet reaches each tile, the pending trigger nodes of the objects there move
/// from triggerNode into triggerList. A Wall or Pillar makes the bullet disappear and releases
/// every trigger still waiting.
/// </summary>
public class TurretBulletNode : ButtleBaseNode
{
    private Turret turret;
    private MoveDirection moveDir;
    private Bullet bullet;

    /// <summary>
    /// Must be called before the node runs, because OnEnter dereferences turret without a null
    /// check.
    /// </summary>
    public void SetTurret(Turret _turret, MoveDirection _moveDir)
    {
        turret = _turret;
        moveDir = _moveDir; 
    }

    protected override void OnEnter()
    {
        CanvasRender arrows = turret.GetCurArrows();
        bullet = Bullet.NewBullet(arrows);
        Vector2 pos;
        // pos is the end point of the flight, computed by Utils.GetNextPoint from the turret's
        // tile, moveDir and attackRange.
        Utils.GetNextPoint(moveDir, turret.xPos, turret.yPos, out pos, turret.attackRange);
        // The launch point is the arrows' world position lowered by the height GetHeight reports
        // for it, and the same offsetY is also handed to Send.
        var offsetY = turret.GetHeight(arrows.transform.position);
        var startPos = arrows.transform.position;
        startPos.y -= offsetY;
        // Send takes two callbacks. The first receives the tile coordinates x, y of a tile the
        // bullet reaches. The second returns the arrows to PoolCtrl and flushes the remaining
        // triggers.
        bullet.Send(startPos, pos, offsetY, 45f, (x, y) =>
        {
            List<SceneObj> list = PlayerStage.Instance.GetSceneObjs(x, y, 3);
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    PerformNode node = null;
                    // Each trigger is removed from triggerNode once it is queued, so meeting the
                    // same object again adds nothing a second time.
                    triggerNode.TryGetValue(list[i], out node);
                    if (node != null)
                    {
                        triggerList.Add(node);
                        triggerNode.Remove(list[i]);
                    }
                    // On a blocking object, every trigger not yet reached is also moved to
                    // triggerList, and triggerNode ends empty.
                    if (list[i].sceneObjType == SceneObjType.Wall ||
                        list[i].sceneObjType == SceneObjType.Pillar)
                    {
                        bullet.Disappear();
                        var iter = triggerNode.GetEnumerator();
                        while (iter.MoveNext())
                        {
                            triggerList.Add(iter.Current.Value);
                        }
                        triggerNode.Clear();
                        actionResult = ActionResult.Success;
                    }
                }
            }
        }, () => 
        {
            // Both callbacks leave triggerNode empty and set actionResult to Success.
            PoolCtrl.Revert(arrows);
            var iter = triggerNode.GetEnumerator();
            while (iter.MoveNext())
            {
                triggerList.Add(iter.Current.Value);
            }
            triggerNode.Clear();
            actionResult = ActionResult.Success;
        });
    }

    /// <summary>
    /// Recycles the bullet if one was created, then clears the references and restores moveDir to
    /// Forward for the next pooled use.
    /// </summary>
    public override void ResetData()
    {
        base.ResetData();
        if (bullet != null)
        {
            bullet.Recycle();
        }
        bullet = null;
        turret = null;
        moveDir = MoveDirection.Forward;
    }
}

/// <summary>
/// Lobs a bullet on a parabola from the sling's tile to the target object's tile. On landing it
/// plays a FireExplosion1 effect above the target and queues the triggers of the objects on that
/// tile.
/// </summary>
public class SlingBulletNode : ButtleBaseNode
{
    private Sling sling;
    private SceneObj sceneObj;
    private Bullet bullet;

    public void SetSling(Sling _sling, SceneObj _sceneObj)
    {
        sling = _sling;
        sceneObj = _sceneObj;
    }

    protected override void OnEnter()
    {
        CanvasRender arrows = sling.GetCurArrows();
        bullet = Bullet.NewBullet(arrows);
        // The Vector3 is converted implicitly to Vector2, so only the x and y of the tile
        // coordinates are kept.
        Vector2 sPos = new Vector3(sling.xPos, sling.yPos);
        Vector2 ePos = new Vector3(sceneObj.xPos, sceneObj.yPos);
        // height and speed are passed to SendParabola exactly as written.
        const float height = 6;
        const float speed = 36;
        bullet.SendParabola(arrows.transform.position, sPos, ePos, height, speed, () => 
        {
            // With no target object, no effect plays and no trigger is queued, but the node still
            // succeeds.
            if (sceneObj != null)
            {
                var effect = ParticlePool.Instance.GetObject("Prefabs/Effect/FireExplosion1");
                effect.TurnOn = true;
                effect.transform.position = sceneObj.position;
                // The 1.5 lift is added to localPosition, so it is measured in the parent's space
                // when the effect has a parent.
                var localPos = effect.transform.localPosition;
                localPos.y += 1.5f;
                effect.transform.localPosition = localPos;
                effect.SetObstacleLayer(sceneObj.xPos, sceneObj.yPos, CanvasWeight.Weight1);

                List<SceneObj> list = PlayerStage.Instance.GetSceneObjs(sceneObj.xPos, sceneObj.yPos, 3);
                if (list != null)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        PerformNode node = null;
                        triggerNode.TryGetValue(list[i], out node);
                        if (node != null)
                        {
                            triggerList.Add(node);
                            triggerNode.Remove(list[i]);
                        }
                    }
                    // After the loop, triggerNode is cleared, so triggers of objects that are not
                    // on the target tile are dropped rather than added to triggerList.
                    triggerNode.Clear();
                }
            }
            actionResult = ActionResult.Success;
        });
    }

    /// <summary>
    /// Recycles any bullet and clears the sling and target before the node is pooled again.
    /// </summary>
    public override void ResetData()
    {
        base.ResetData();
        if (bullet != null)
        {
            bullet.Recycle();
        }
        bullet = null;
        sling = null;
        sceneObj = null;
    }
}



/// <summary>
/// 玩家跌落结点
/// </summary>
public class PlayerDropNode : PerformNode
{
    private Actor actor;
    public string dropSceneName;

    public void SetActor(Actor _actor)
    {
        actor = _actor;
    }

    /// <summary>
    /// Marks the player as dropping, plays the fall animation, then slides the canvas 30 units down
    /// over one second with motion blur on. At the end it changes to dropSceneName, or, when that
    /// is empty, ends the run according to the current stage type.
    /// </summary>
    protected override void OnEnter()
    {
        // isDrop is raised only for a Player, and is lowered again only in the dropSceneName
        // branch.
        if (actor is Player)
        {
            PlayerInfo.instance.isDrop = true;
        }

		actor.isMoving = false;
		actor.PlayAnimation(actor.moveDir, "fall",1, ()=> 
        {
            if (actor == null)
            {
                return;
            }
            // The canvas is moved to the Weight0 layer before the fall starts.
            actor.canvas.SetLowLayer(CanvasWeight.Weight0);
            var curPos = actor.position;
            // Example: a start of (2, 5, 0) ends at (2, -25, 0), and the linear curve reaches it
            // after 1 second.
            var endPos = curPos - new Vector3(0, 30.0f, 0);
			FollowCamera.Instance.OpenMotionBlur(true);
			Curve.StartCurve(Ease.Type.Linear, curPos, endPos, 1, p => 
			{
				// Guarded because ResetData can clear actor while the curve is still running.
				if (actor != null && actor.canvas != null)
				{
					actor.canvas.transform.position = p;
				}
			}, () => 
			{
                //跳转场景
                if (!string.IsNullOrEmpty(dropSceneName))
                {
                    // In this branch, isDrop and motion blur are turned off and the stage changes,
                    // and the return skips the actionResult assignment below.
                    if (actor is Player)
                    {
                        PlayerInfo.instance.isDrop = false;
                    }
                    FollowCamera.Instance.OpenMotionBlur(false);
                    //断崖掉落
                    DropToScene();
                    return;
                }
                else
                {
                    // Secret area and climbing tower stages open a settlement window and go to
                    // town from its callback. Challenge stages go to town directly. Dungeon stages
                    // first apply GameUtils.OnDeathPenalty(true). Any other stage type leaves
                    // motion blur on and only marks success.
                    StageType type = Stage.GetCurStageType();
                    if (type == StageType.SecretAreaStage)
                    {
                        FamSettlementWindow.Open(() =>
                        {
							FollowCamera.Instance.OpenMotionBlur(false);
							PlayerStage.Instance.ToTownScene(true);
                        });
                    }
                    else if (type == StageType.ChallengeStage)
                    {
						FollowCamera.Instance.OpenMotionBlur(false);
						PlayerStage.Instance.ToTownScene(true);
                    }
                    else if (type == StageType.ClimbingTowerStage)
                    {
                        TowerSettlementWindow.Open(() =>
                        {
							FollowCamera.Instance.OpenMotionBlur(false);
							PlayerStage.Instance.ToTownScene(true);
                        });
                    }
                    else if (type == StageType.DungeonStage)
                    {
                        GameUtils.OnDeathPenalty(true);
						FollowCamera.Instance.OpenMotionBlur(false);
						PlayerStage.Instance.ToTownScene(true);
                    }
                }

                // Runs right after a settlement window is opened, so success does not wait for
                // that window to close.
                actionResult = ActionResult.Success;
            });
        },null);
    }

    /// <summary>
    /// 跳转场景
    /// </summary>
    private void DropToScene()
    {
		// The new stage receives coordinates (0, 0) and the dropout flag.
		StageParam param = new StageParam(0, 0);
		param.dropout = true;
		PlayerStage.ChangeStage(dropSceneName, param);
    }
    /// <summary>
    /// Only actor is cleared. dropSceneName is public and keeps its value until a caller changes
    /// it.
    /// </summary>
    public override void ResetData()
    {
        base.ResetData();
        actor = null;
    }
}

/// <summary>
/// 召唤邪教徒结点
/// </summary>
public class SummonNode : PerformNode
{
    private Summon summon;

    public void SetSummon(Summon _summon)
    {
        summon = _summon;
    }

    /// <summary>
    /// Summons once and succeeds on the same call.
    /// </summary>
    protected override ActionResult OnExcute()
    {
        summon.SummonMob();
        return ActionResult.Success;
    }

    public override void ResetData()
    {
        base.ResetData();
        summon = null;
    }
}


/// <summary>
/// Locks both the thing node and the player, seats the player and hides the weapon, then starts the
/// carrying movement. StartMove's callback undoes all of this and marks success.
/// </summary>
public class CarryingNode : PerformNode
{
    private Carrying carrying;
    private ThingNode curNode;

    public void SetCarrying(Carrying _carrying ,ThingNode _thingNode)
    {
        carrying = _carrying;
        curNode = _thingNode;
    }

    protected override void OnEnter()
    {
        var player = PlayerStage.Instance.player;
        // Both lockThing flags stay true for the whole ride and are cleared together in the
        // completion callback.
        curNode.lockThing = true;
        player.lockThing = true;
        carrying.SitToCarrying(player);
        player.HideWeapon();
        carrying.StartMove(() =>
        {
            player.ShowWeapon();
            actionResult = ActionResult.Success;
            curNode.lockThing = false;
            player.lockThing = false;
            // Debarkation runs after success has been marked, inside the same callback.
            carrying.Debarkation(player);
        });
    }

    public override void ResetData()
    {
        base.ResetData();
        carrying = null;
        curNode = null;
    }
}



/// <summary>
/// Pushes hurter to tile (nextX, nextY) along a linear 0.35 s curve.
/// </summary>
public class RepelNode : PerformNode
{
	private Actor hurter;
	private int nextX;
	private int nextY;
	public void SetActor(Actor _hurter,int _x,int _y)
	{
		hurter = _hurter;
		nextX = _x;
		nextY = _y;
	}
	protected override void OnEnter()
	{
		// Tile coordinates are converted to a world point, which becomes the end of the curve.
		var nextpos = Utils.CoordinationToPoint(nextX, nextY);
		Curve.StartCurve(Ease.Type.Linear, hurter.position, nextpos, 0.35f, v => 
		{
			if (hurter != null && hurter.canvas != null)
			{
				// Both the logical position and the canvas follow the curve, so they stay in step
				// during the push.
				hurter.position = v;
				hurter.canvas.transform.position = v;
			}
		}, () => 
		{
			actionResult = ActionResult.Success;
		},0);
	}

	public override void ResetData()
	{
		base.ResetData();
		hurter = null;
		nextX = 0;
		nextY = 0;
	}
}


public class FuChouAddProperty : PerformNode
{
	private Actor actor;
	private int buffID;

	public void SetActor(Actor _actor,int _buffID)
	{
		actor = _actor;
		buffID = _buffID;
	}

	/// <summary>
	/// Finds every scene object of type Mob whose FuChouImpact is present and adds buff buffID with
	/// actor as its source, all within a single call.
	/// </summary>
	protected override ActionResult OnExcute()
	{
        PlayerStage.Instance.GetSceneObjs(SceneObjType.Mob,obj =>
        {
            Mob mob = obj as Mob;
            if(mob != null)
            {
                FuChouImpact fuchou = mob.GetAbilityImpact<FuChouImpact>();
                if(fuchou != null)
                {
                    fuchou.AddBuff(actor,buffID);
                }
            }
        });

		return ActionResult.Success;
	}

	public override void ResetData()
	{
		base.ResetData();
		actor = null;
		buffID = 0;
	}
}

/// <summary>
/// Fires the ToExit event and succeeds immediately.
/// </summary>
public class ExitNode : PerformNode
{
	protected override ActionResult OnExcute()
	{
		EventGenerator.FireEvent(GeneratorType.ToExit);
		return ActionResult.Success;
	}
}

public class PavePoisonFloor : PerformNode
{
	private int xPos;
	private int yPos;
	private int hp;

	public void SetPoisonfloor(int _xPos,int _yPos,int _hp)
	{
		xPos = _xPos;
		yPos = _yPos;
		hp = _hp;
	}

	/// <summary>
	/// Lays a Floor_Du01 poison floor with the given hp only when GetSceneObj with argument 2
	/// returns nothing for the tile. Otherwise it does nothing, and it succeeds either way.
	/// </summary>
	protected override ActionResult OnExcute()
	{
		var list = PlayerStage.tileMapMng.GetSceneObj(2, xPos, yPos);
		if (list == null)
		{
			PlayerStage.tileMapMng.CreatePoison(xPos, yPos, "Floor_Du01",hp);
		}
		return ActionResult.Success;
	}
}

//分裂怪
public class SplitMob : PerformNode
{
	private string spriteName;
	private string[] mobInfoIds;
	private Actor mob;
	public void SetActor(Actor _mob, string _spriteName, string[] _mobInfoIds)
	{
		mob = _mob;
		spriteName = _spriteName;
		mobInfoIds = _mobInfoIds;
	}

	/// <summary>
	/// Spawns one mob per parseable id in mobInfoIds, each on a distinct random walkable floor,
	/// using spriteName.
	/// </summary>
	protected override ActionResult OnExcute()
	{
		var floorList = PlayerStage.tileMapMng.GetAllCanWalkFloor();
		// The loop stops when the ids or the floors run out. Example: 3 ids and 2 floors give at
		// most 2 mobs.
		for (int i = 0; floorList.Count > 0 && i < mobInfoIds.Length; i++)
		{
            try
            {
                int randomIndex = UnityEngine.Random.Range(0, floorList.Count);
                var curFloor = floorList[randomIndex];
                int mobId = 0;
                if (int.TryParse(mobInfoIds[i], out mobId))
                {
                    PlayerStage.tileMapMng.CreateMob(curFloor.xPos, curFloor.yPos, spriteName, mobId);
                }
                // The chosen floor is removed even when the id fails to parse, so a bad id still
                // uses up a floor.
                floorList.RemoveAt(randomIndex);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError(e);
            }
		}
		return ActionResult.Success;
	}
}



/// <summary>
/// Hides the player and slave models behind a chuansong effect. After half a second it shows them
/// again at a fixed or random walkable tile.
/// </summary>
public class RandomPortalNode : PerformNode
{
	private float time;
	private bool fixationPos; //是否固定坐标
	private int fixX;
	private int fixY;
	private Player player;
	private Slave slave;
	protected override void OnEnter()
	{
		// Start time for the 0.5 s delay checked in OnExcute.
		time = Time.time;
		if(player != null)
		{
			player.ShowEffect(1.0f, "chuansong", AttachPlace.fbxRoot);
			player.actorCanvas.actorFBX.gameObject.SetActive(false);
		}
		if (slave != null)
		{
			slave.ShowEffect(1.0f, "chuansong", AttachPlace.fbxRoot);
			slave.actorCanvas.actorFBX.gameObject.SetActive(false);
		}
	}

	public void SetPortalActor(Player _player,Slave _salve)
	{
		player = _player;
		slave = _salve;
	}

	/// <summary>
	/// Makes RandomPortal use this tile instead of a random one. The choice lasts until ResetData.
	/// </summary>
	public void SetFixationPos(int _xPos,int _yPos)
	{
		fixationPos = true;
		fixX = _xPos;
		fixY = _yPos;
	}

	/// <summary>
	/// Returns Running on each call until more than 0.5 s has passed since OnEnter.
	/// </summary>
	protected override ActionResult OnExcute()
	{
		if (Time.time - time > 0.5f)
		{
			int x, y;
			// If no walkable tile is found, the models stay hidden and the node still succeeds.
			if (RandomPortal(out x, out y))
			{
				if (player != null)
				{
					player.actorCanvas.actorFBX.gameObject.SetActive(true);
					player.SetPostion(x, y);
					player.ForcePlayAnimation("stand");
				}
				if (slave != null)
				{
					slave.actorCanvas.actorFBX.gameObject.SetActive(true);
					// The slave takes the first walkable neighbour in Utils.dirPoint order, and
					// that early return skips the fallback below.
					for (int i = 0; i < Utils.dirPoint.Length; i++)
					{
						int tempX = x + (int)Utils.dirPoint[i].x;
						int tempY = y + (int)Utils.dirPoint[i].y;
						if (PlayerStage.Instance.GetWalkable(tempX, tempY, slave))
						{
							slave.SetPostion(tempX, tempY);
							slave.ForcePlayAnimation("stand");
							return ActionResult.Success;
						}
					}
					// With no walkable neighbour, the slave is placed on the player's own tile.
					slave.SetPostion(x, y);
					slave.ForcePlayAnimation("stand");
				}
			}
			return ActionResult.Success;
		}
		return ActionResult.Running;
	}

	private bool RandomPortal( out int _x, out int _y)
	{
		//随机出传送门
		if(fixationPos)
		{
			_x = fixX;
			_y = fixY;
			return true;
		}
		else
		{
			List<SceneObj> floors = new List<SceneObj>();
			//收集有地板的坐标
			PlayerStage.Instance.GetSceneObjs(obj =>
			{
				floors.Add(obj);
			}, SceneObjType.Floor,SceneObjType.Flamethrower,SceneObjType.Fracture);

			// Draws candidates at random and discards the ones that are not walkable. The list
			// shrinks on each miss, so the loop ends with a hit or an empty list.
			while (floors.Count > 0)
			{
				int index = Random.Range(0, floors.Count);
				var floor = floors[index];
				if (PlayerStage.Instance.GetWalkable(floor.xPos, floor.yPos, null))
				{
					_x = floor.xPos;
					_y = floor.yPos;
					return true;
				}
				else
				{
					floors.RemoveAt(index);
				}
			}
			_x = _y = 0;
			return false;
		}
	}

	public override void ResetData()
	{
		base.ResetData();
		fixationPos = false;
		fixX = fixY = 0;
		player = null;
		slave = null;
	}
}


/// <summary>
/// Moves the mob to a random tile of sceneObjType near the player, sinking it out and raising it
/// again at the new tile.
/// </summary>
public class LurkNode : PerformNode
{
	private SceneObjType sceneObjType;
	private Mob mob;
	private Player player;
	
	public void SetActor(Player _player,Mob _mob, SceneObjType _sceneObjType)
	{
		mob = _mob;
		sceneObjType = _sceneObjType;
		player = _player;
	}

	protected override void OnEnter()
	{
		List<SceneObj> list = new List<SceneObj>();
		// Candidates exclude the mob's current tile and any tile where GetSceneObj with argument 3
		// finds an object.
		PlayerStage.Instance.GetSceneObjByRange(player.xPos, player.yPos, 1, 8, sceneObjType, obj =>
		 {
			 if (obj.xPos != mob.xPos || obj.yPos != mob.yPos)
			 {
                 if(PlayerStage.Instance.GetSceneObj(obj.xPos,obj.yPos,3) == null)
                 {
                     list.Add(obj);
                 }
			 }
		 });

        // With no candidate, the mob stays where it is and the node succeeds immediately.
        if (list.Count == 0)
        {
            actionResult = ActionResult.Success;
            return;
        }
		SceneObj curSceneObj = list[UnityEngine.Random.Range(0, list.Count)];

		mob.actorCanvas.Sink(()=> {

			// The relocation happens inside Sink's callback, before RiseUp starts, and success is
			// marked only after RiseUp completes.
			mob.position = PlayerStage.Instance.CoordinateToPostion(curSceneObj.xPos, curSceneObj.yPos);
			mob.actorCanvas.transform.position = mob.position;
			mob.actorCanvas.RiseUp(()=> {

				actionResult = ActionResult.Success;
			});
		});
	}
}



public class CreateObjNode : PerformNode
{
	private int xPos;
	private int yPos;
	private string spriteName;
	private int relevanceId;
	private MoveDirection moveDir;

	public void SetData(int _xPos, int _yPos, string _spriteName, int _relevanceId,MoveDirection _moveDir)
	{
		xPos = _xPos;
		yPos = _yPos;
		spriteName = _spriteName;
		relevanceId = _relevanceId;
		moveDir = _moveDir;
	}

	/// <summary>
	/// Creates the object once, passing argument 3, the sprite, relevanceId and direction, then
	/// succeeds.
	/// </summary>
	protected override ActionResult OnExcute()
	{
		//创建物件
		PlayerStage.Instance.CreateSceneObj(xPos, yPos, 3, spriteName,relevanceId,moveDir);
		return ActionResult.Success;
	}

}

public class CreateMobNode : PerformNode
{
	public Actor mob;
    public void SetData(Actor _mob)
    {
        mob = _mob;
    }

    /// <summary>
    /// Spawns another mob with the same sprite and relevance ID as mob, on a random free tile near
    /// the player. The tile type comes from GetSceneObjType, and a free tile has no object found by
    /// GetSceneObj with argument 3.
    /// </summary>
    protected override ActionResult OnExcute()
    {
        Player player = PlayerStage.Instance.player;
        List<SceneObj> floors = new List<SceneObj>();
        //收集有地板的坐标
        PlayerStage.Instance.GetSceneObjByRange(player.xPos, player.yPos, 1, 8,
            GetSceneObjType(), obj =>
        {
            if (PlayerStage.Instance.GetSceneObj(obj.xPos, obj.yPos, 3) == null)
            {
                floors.Add(obj);
            }
        });
        // If no free tile exists, nothing is spawned, but the node still returns Success.
        if (floors.Count > 0)
        {
            SceneObj floor = floors[UnityEngine.Random.Range(0, floors.Count)];

            tk2dSpriteCollectionData spriteCollection = PlayerStage.tileMapMng.tileMap.SpriteCollectionInst;
            // Only the low 24 bits of spriteId index the collection. Example: 0x01000005 &
            // 0xFFFFFF = 5.
            int spriteId = mob.spriteId & 0xFFFFFF;
			tk2dSpriteDefinition spriteDefinition = spriteCollection.spriteDefinitions[spriteId];

            PlayerStage.Instance.CreateMob(floor.xPos, floor.yPos, spriteDefinition.name, mob.sceneObjData.relevanceID);

        }
        return ActionResult.Success;
    }

    /// <summary>
    /// The first ability impact whose type is listed in the switch decides the tile type. Example:
    /// impacts [other, QianFuHuo] give Magma. With no listed type, Floor is used.
    /// </summary>
    public SceneObjType GetSceneObjType()
    {
        for(int i = 0;i<mob.abilityImpacts.Count;i++)
        {
            switch (mob.abilityImpacts[i].abilityType)
            {
                case AbilityType.QianFuBing:
                    return SceneObjType.Water;
                case AbilityType.QianFuHuo:
                    return SceneObjType.Magma;
                case AbilityType.QianFuDu:
                    return SceneObjType.Poison;
                case AbilityType.QianFuThunder:
                    return SceneObjType.Thunder;
                case AbilityType.QianFuYuanSu:
                    return SceneObjType.YuanSu;
            }
        }
        return SceneObjType.Floor;
    }
}

public class DisappearEffect : PerformNode
{
    private Actor attacker;
    private ParticleCtrl attackParticle;
    private Actor hurter;
    private ParticleCtrl hurterParticle;
    public void SetData(Actor _attacker, ParticleCtrl _attackParticle, Actor _hurter, ParticleCtrl _hurterParticle)
    {
        attacker = _attacker;
        attackParticle = _attackParticle;
        hurter = _hurter;
        hurterParticle = _hurterParticle;
    }

    /// <summary>
    /// Hides both particles on their own actors in one call. Neither actor is null-checked.
    /// </summary>
    protected override ActionResult OnExcute()
    {
        attacker.HideEffect(attackParticle);
        hurter.HideEffect(hurterParticle);
        return ActionResult.Success;
    }
}

public class CaptureNode : PerformNode
{
    private Hunting hunting;
    private Mob mob;
	private int tipId;
    
    /// <summary>
    /// This overload sets tipId to 0, so the no-mob path shows no notice.
    /// </summary>
    public void SetMob(Hunting _hunting, Mob _mob)
    {
        hunting = _hunting;
        mob = _mob;
		tipId = 0;
    }

	public void SetMob(Hunting _hunting, Mob _mob,int _tipId)
	{
		hunting = _hunting;
		mob = _mob;
		tipId = _tipId;
	}

    /// <summary>
    /// With a mob, it plays the capture effect and sound and shrinks fbxRoot to zero over 0.8 s,
    /// then clears the hunting tile, destroys both objects and may grant a slave. Without a mob, it
    /// clears the tile at once and shows tip tipId if that is nonzero.
    /// </summary>
    protected override void OnEnter()
    {
        if (mob != null)
        {
            mob.ShowEffect(ActorPlace.bottom, "zhuachong", AttachPlace.fbxRoot);
            AudioSourceManager.Instance.PlaySound("growsuccess", false);
            var oriLocalScale = mob.actorCanvas.fbxRoot.transform.localScale;
            Curve.StartCurve(Ease.Type.Linear, oriLocalScale, Vector3.zero, 0.8f, v =>
            {
                mob.actorCanvas.fbxRoot.transform.localScale = v;
            }, () =>
              {
                  var tilemap = PlayerStage.tileMapMng.tileMap;
                  int xPos, yPos;
                  // Hunting's coordinates are converted to tilemap XY before SetTile writes -1
                  // there on layer argument 2.
                  Utils.CoordinationToTileXY(hunting.xPos, hunting.yPos, out xPos, out yPos);
                  tilemap.SetTile(xPos, yPos, 2, -1);
                  hunting.DestroyOneself();
                  // CatchMob is fired before mob.DestroyOneself, so listeners receive the mob
                  // before it is destroyed.
                  EventGenerator.FireEvent<Actor>(GeneratorType.CatchMob, mob);
                  mob.DestroyOneself();
                  // The map is rebuilt after SetTile, so the cleared tile takes effect.
                  PlayerStage.tileMapMng.BuildMapTileMap();
                  if (mob.mobInfo.slaveID > 0)
                  {
                      SlaveData slaveIds = LoaderManager.Instance.GetConfigData<SlaveData>(mob.mobInfo.slaveID);
                      if (slaveIds != null)
                      {
                            // A specSlaveId is granted when it is nonzero and a draw in [0,
                            // TENTHOUSAND) is below the probability param. Example: a param of
                            // 2500 succeeds for draws 0 to 2499. Otherwise the regular id is
                            // granted.
                            if (slaveIds.specSlaveId != 0 && Random.Range(0, NumberConst.TENTHOUSAND) < PlayerInfo.instance.GetParam(SpecPropertyType.slaveSpecRate, SpecPropertyParamType.probability))
                            {
                                PlayerInfo.instance.AddSlaveInfo(slaveIds.specSlaveId);
                            }
                            else
                            {
                                PlayerInfo.instance.AddSlaveInfo(slaveIds.id);
                            }
                      }
                  }
                  actionResult = ActionResult.Success;
              });
        }
        else
        {
            var tilemap = PlayerStage.tileMapMng.tileMap;
            int xPos, yPos;
            Utils.CoordinationToTileXY(hunting.xPos, hunting.yPos, out xPos, out yPos);
            tilemap.SetTile(xPos, yPos, 2, -1);
            hunting.DestroyOneself();
            PlayerStage.tileMapMng.BuildMapTileMap();
			if(tipId != 0)
			{
				GameNotice.ShowNotcie(tipId);
			}
			actionResult = ActionResult.Success;
        }

    }
}

public class SceneObjExplodeNode : PerformNode
{
    private int mLx;
    private int mLy;

    public void SetSceneObj(int _x, int _y)
    {
        mLx = _x;
        mLy = _y;
    }

    /// <summary>
    /// The explosion is started on enter, and only when tileMapMng exists. OnExcute then succeeds
    /// on its first call.
    /// </summary>
    protected override void OnEnter()
    {
        if (PlayerStage.tileMapMng != null)
        {
            PlayerStage.tileMapMng.ExplodeFloor(mLx, mLy, false);
        }
    }

    protected override ActionResult OnExcute()
    {
        return ActionResult.Success;
    }
}

public class SceneObjCloseNode : PerformNode
{
    private Actor mObj;
    public void SetSceneObj(Actor _obj)
    {
        mObj = _obj;
    }

    /// <summary>
    /// Calls OnDeath on the object when entered. The node finishes on the next OnExcute.
    /// </summary>
    protected override void OnEnter()
    {
        if (mObj != null)
        {
            mObj.OnDeath();
        }
    }

    protected override ActionResult OnExcute()
    {
        return ActionResult.Success;
    }
}


public class HurtEffectNode : PerformNode
{
    private Actor mActor;
    private HurtText.MoveType mMoveType;
    public void SetHurtEffect(Actor _actor, HurtText.MoveType _movetype)
    {
        mActor = _actor;
        mMoveType = _movetype;
    }
    /// <summary>
    /// Shows the hurt effect with the stored move type when entered, skipping a null actor.
    /// </summary>
    protected override void OnEnter()
    {
        if (mActor != null)
        {
            mActor.ShowHurtEffect(mMoveType);
        }
    }

    protected override ActionResult OnExcute()
    {
        return ActionResult.Success;
    }
}

//反射结点
public class ZheSheNode : CompositeNode
{
    private float mEffectTime;
    private Actor mActor;
    public void SetData(Actor _actor)
    {
        mActor = _actor;
    }

    /// <summary>
    /// Records the real-time start for the delay in OnExcute and plays the fanshe effect on mActor.
    /// </summary>
    protected override void OnEnter()
    {
        mEffectTime = Time.realtimeSinceStartup;
        mActor.ShowEffect(ActorPlace.center, "fanshe", AttachPlace.fbxRoot);
    }

    /// <summary>
    /// An empty cmdList succeeds at once without waiting. Otherwise every child runs on each call,
    /// and the node succeeds once all of them have finished.
    /// </summary>
    protected override ActionResult OnExcute()
    {
        if(cmdList.Count == 0)
        {
            return ActionResult.Success;
        }
        //等待0.2秒，保证效果有时间播放
        if(Time.realtimeSinceStartup - mEffectTime <= 0.2f)
        {
            return ActionResult.Running;
        }

        // i advances only past a child that is still running, because RemoveAt shifts the next
        // child into slot i. Example: [A done, B running, C done] leaves [B].
        for (int i = 0; i < cmdList.Count;)
        {
            ActionResult result = cmdList[i].RunNode();
            // A child that fails is pooled like one that succeeds, and its failure does not fail
            // this node.
            if (result == ActionResult.Success || result == ActionResult.Failure)
            {
                NodePool.ReplacePool(cmdList[i]);
                cmdList.RemoveAt(i);
            }
            else
            {
                ++i;
            }
            
        }

        if(cmdList.Count == 0)
        {
            return ActionResult.Success;
        }
        return ActionResult.Running;
    }

    public override void ResetData()
    {
        base.ResetData();
    }
}


public class BingBaoEffectNode : PerformNode
{
    private Actor mActor;
    private Actor mTarget;
    private float mTime;
    public void SetEffect(Actor _actor,Actor _target)
    {
        mActor = _actor;
        mTarget = _target;
    }

    protected override void OnEnter()
    {
		// For each scene object returned around the target's tallyBook position, an ice effect is
		// scheduled after dis × 0.1 s. The centre tile gets bigbingaoe and the others get bingaoe.
		PlayerStage.Instance.GetSceneObjByRange(mTarget.tallyBook.curXpos, mTarget.tallyBook.curYpos, 1, 1,
			(SceneObj sceneObj) =>
			{
				if (sceneObj != null)
				{
					int dis = Utils.GetCoordinateDistance(mTarget.tallyBook.curXpos,sceneObj.xPos,mTarget.tallyBook.curYpos,sceneObj.yPos);
                    // useTime is 0.1 for any nonzero distance, so mTime becomes at most 0.6.
                    // Example: dis 0 gives 0.5 and dis 2 gives 0.6, and Max keeps the larger
                    // value.
                    float useTime = dis == 0 ? 0 : 0.1f;
					mTime = Mathf.Max(mTime,useTime + 0.5f);
					TimerManager.StartTimer(dis * 0.1f, TimeMode.Once, () =>
					{
						var tilemap = PlayerStage.tileMapMng.tileMap;
						var effect = ParticlePool.Instance.GetObject(dis == 0 ? "Prefabs/Effect/bigbingaoe" : "Prefabs/Effect/bingaoe");
						effect.TurnOn = true;
						Utils.SetTransParent(effect.gameObject, tilemap.transform);
						effect.transform.position = sceneObj.position;
						effect.SetObstacleLayer(sceneObj.xPos, sceneObj.yPos, CanvasWeight.Weight1);
						AudioSourceManager.Instance.PlaySound("attackbingzhui", false);
					});
				}
			});
    }

    /// <summary>
    /// Counts mTime down by frame time and succeeds once it goes below zero. The timers already
    /// scheduled fire on their own.
    /// </summary>
    protected override ActionResult OnExcute()
    {
        mTime -= Time.deltaTime;
        if(mTime < 0)
        {
            return ActionResult.Success;
        }
        return ActionResult.Running;
    }
}

public class EffectNode : PerformNode
{
    private Actor mActor;
    private ActorPlace mPlace;
    private int mLx;
    private int mLy;
    private string mPath;
    private string mSound;
    private bool bChangeDir;
    private MoveDirection dir;

    public bool isShareCamera;
    public AttachPlace isAttach = AttachPlace.fbxRoot;

    /// <summary>
    /// Actor mode: the effect is attached to _target at _place. An empty _sound means no sound is
    /// played.
    /// </summary>
    public void SetData(Actor _target, string _path, ActorPlace _place,string _sound = "")
    {
        mActor = _target;
        mPlace = _place;
        mPath = _path;
        mSound = _sound;
    }

    /// <summary>
    /// Tile mode: clearing mActor sends OnEnter down the pooled-particle branch at (_x, _y).
    /// </summary>
    public void SetEffect(int _x, int _y, string _path, string _sound = "")
    {
        mActor = null;
        mLx = _x;
        mLy = _y;
        mPath = _path;
        mSound = _sound;
    }

    public void SetDir(MoveDirection setDir)
    {
        bChangeDir = true;
        dir = setDir;
    }

    protected override void OnEnter()
    {
        // An empty path skips everything, including sound and camera shake.
        if (string.IsNullOrEmpty(mPath))
        {
            return;
        }

        if (mActor != null)
        {
            var particle = mActor.ShowEffect(mPlace, mPath, isAttach);
            if(particle != null && bChangeDir)
            {
                // The actor effect gets the tilemap's world rotation combined with the direction's
                // Euler angles. The tile effect below gets the same angles as a local rotation
                // under the tilemap parent.
                particle.trans.rotation = PlayerStage.tileMapMng.tileMap.transform.rotation * Quaternion.Euler(Utils.MoveDirectionEuler(dir));
            }
        }
        else
        {
            var tilemap = PlayerStage.tileMapMng.tileMap;
            // mPath is a name relative to Prefabs/Effect/.
            var effect = ParticlePool.Instance.GetObject("Prefabs/Effect/" + mPath);
            effect.TurnOn = true;
            Utils.SetTransParent(effect.gameObject, tilemap.transform);
            effect.transform.position = Utils.CoordinationToPoint(mLx, mLy);
            effect.SetObstacleLayer(mLx, mLy, CanvasWeight.Weight1);
            if (bChangeDir)
            {
                effect.trans.localRotation = Quaternion.Euler(Utils.MoveDirectionEuler(dir));
            }
        }
        if (!string.IsNullOrEmpty(mSound))
        {
            AudioSourceManager.Instance.PlaySound(mSound, false);
        }
        if (isShareCamera)
        {
            // Shakes the camera by 0.1 on x and y for 0.25 s.
            iTween.ShakePosition(FollowCamera.Instance.gameObject, new Vector3(0.1f, 0.1f, 0), 0.25f);
        }
    }

    protected override ActionResult OnExcute()
    {
        return ActionResult.Success;
    }

    /// <summary>
    /// bChangeDir, isShareCamera and isAttach return to their defaults, so SetDir and these public
    /// fields must be set again for each use.
    /// </summary>
    public override void ResetData()
    {
        base.ResetData();
        bChangeDir = false;
        mActor = null;
		isShareCamera = false;
		isAttach = AttachPlace.fbxRoot;
	}
}


public class ShunYiNode : PerformNode
{
		protected Actor mActor;
		protected int mPosX;
		protected int mPosY;
		protected float mFTime;
		public void SetActor(Actor _actor, int _x, int _y)
		{
			mActor = _actor;
			mPosX = _x;
			mPosY = _y;
		}

		protected override void OnEnter()
		{
			mActor.ShowEffect(1.0f, "chuansong", AttachPlace.fbxRoot);
			mActor.actorCanvas.actorFBX.gameObject.SetActive(false);
			// Start time for the 0.5 s hide in OnExcute. The model was just disabled, so it stays
			// invisible until then.
			mFTime = Time.time;
		}

		/// <summary>
		/// After more than 0.5 s, the model is shown at (mPosX, mPosY) and set to stand. If mActor
		/// was cleared, the node just succeeds.
		/// </summary>
		protected override ActionResult OnExcute()
		{
			if (Time.time - mFTime > 0.5f)
			{
				if(mActor != null)
				{
					mActor.actorCanvas.actorFBX.gameObject.SetActive(true);
					mActor.SetPostion(mPosX,mPosY);
					mActor.ForcePlayAnimation("stand");
                }
				return ActionResult.Success;
			}
			return ActionResult.Running;
		}

		public override void ResetData()
		{
			base.ResetData();
			mActor = null;
		}
}

public class WaitTimeNode : PerformNode
{
	protected float mTime;
	protected float mStartTime;
	public void SetTime(float _time)
	{
		mTime = _time;
	}

	protected override void OnEnter()
	{
        // Uses realtimeSinceStartup, so the wait is measured in real time and Time.timeScale does
        // not stretch it.
        mStartTime = UnityEngine.Time.realtimeSinceStartup;
    }

	protected override ActionResult OnExcute()
	{
		// Succeeds once mTime seconds have elapsed. An mTime of 0 succeeds on the first call.
		if (UnityEngine.Time.realtimeSinceStartup - mStartTime >= mTime)
		{
			return ActionResult.Success;
		}
		return ActionResult.Running;
	}
}

/// <summary>
/// 该结点必须类成功所有的子结点才算结点成功
/// </summary>
public class AndSequenceNode : CompositeNode
{
    /// <summary>
    /// Runs only the front child of cmdList on each call. A finished child is pooled and removed,
    /// and the node still returns Running on that call. Example: two children that each succeed at
    /// once need three calls: Running, Running, Success.
    /// </summary>
    protected override ActionResult OnExcute()
    {
        if(cmdList.Count == 0)
        {
            return ActionResult.Success;
        }
        PerformNode node = cmdList[0];
        ActionResult result = node.RunNode();
        // 结点失败,返回重置数据
        if (result == ActionResult.Failure)
        {
            NodePool.ReplacePool(node);
            cmdList.RemoveAt(0);
            // The failed child is already pooled and removed before ResetData runs, and Failure is
            // returned on the same call.
            ResetData();
            return ActionResult.Failure;
        }
        // 结点成功后，执行下一结点
        if (result == ActionResult.Success)
        {
            NodePool.ReplacePool(node);
            cmdList.RemoveAt(0);
        }
        return ActionResult.Running;
    }
}
