using UnityEngine;
using tk2dRuntime.TileMap;

/// <summary>
/// Wall tile that fades to partial transparency while the player stands behind it. Knocking it
/// swaps it for its replacement sprite. Next to magma the wall dissolves and the floor below
/// dissolves too; otherwise it turns into gravel. Each knock counts toward the destroy achievement.
/// </summary>
public class Wall : TileAssembly {

	/// <summary>
	/// True while the wall is faded for the player, so OnTriggerStay starts a fade curve only when
	/// the state changes.
	/// </summary>
	private bool viable = false;
	private SpriteCanvas spriteCanvas;
	
	/// <summary>
	/// Makes the canvas collider a trigger and hooks the three trigger callbacks. A missing canvas
	/// is only logged with its cell.
	/// </summary>
	protected override void OnInit() {
		base.OnInit();
		if ( canvas != null ) {
			spriteCanvas = GetCanvas<SpriteCanvas>();
			var collider = spriteCanvas.GetCollider();
			if ( collider != null ) {
				collider.isTrigger = true;
			}
			spriteCanvas.triggerEnter = OnTriggerEnter;
			spriteCanvas.triggerStay = OnTriggerStay;
			spriteCanvas.triggerExit = OnTriggerExit;
		}
        else
        {
            Debug.LogError("Layer Wall" + xPos + "  " + yPos);
        }
	}
	
	/// <summary>
	/// Fades alpha to 0.4 over 0.3 only if the player's canvas sorts behind this wall, which
	/// SortRule signals with a result above zero.
	/// </summary>
	private void OnTriggerEnter( Collider other ) {
		var player = PlayerStage.Instance.player;
		if ( player != null && other.gameObject == player.canvas.gameObject && canvas.SortRule( player.canvas ) > 0 ) {
			viable = true;
			curveCtrl.StartCurve( curveId, Ease.Type.Linear, spriteCanvas.color, new Color( 1, 1, 1, 0.4f ), 0.3f, v => { spriteCanvas.color = v; }, null );
		}
	}
	
	/// <summary>
	/// Rechecks sorting every frame the player overlaps: it fades out when the wall moves in front
	/// and back to full alpha when it no longer is.
	/// </summary>
	private void OnTriggerStay( Collider other ) {
		var player = PlayerStage.Instance.player;
		if ( player != null && other.gameObject == player.canvas.gameObject ) {
			if ( canvas.SortRule( player.canvas ) > 0 ) {
				if ( viable == false ) {
					viable = true;
					curveCtrl.StartCurve( curveId, Ease.Type.Linear, spriteCanvas.color, new Color( 1, 1, 1, 0.4f ), 0.3f, v => { spriteCanvas.color = v; }, null );
				}
			} else {
				if ( viable == true ) {
					viable = false;
					curveCtrl.StartCurve( curveId, Ease.Type.Linear, spriteCanvas.color, new Color( 1, 1, 1, 1f ), 0.3f, v => { spriteCanvas.color = v; }, null );
				}
			}
		}
	}
	
	/// <summary>
	/// Leaving the trigger always fades back to full alpha and clears the flag.
	/// </summary>
	private void OnTriggerExit( Collider other ) {
		var player = PlayerStage.Instance.player;
		if ( player != null && other.gameObject == player.canvas.gameObject ) {
			viable = false;
			curveCtrl.StartCurve( curveId, Ease.Type.Linear, spriteCanvas.color, new Color( 1, 1, 1, 1f ), 0.3f, v => { spriteCanvas.color = v; }, null );
		}
	}

	/// <summary>
	/// A Magma object found around the cell leads to dissolving, and no object at all leads to
	/// gravel. The achievement counter rises by one in every case.
	/// </summary>
	public void Knock() {
		//判断下面有没有岩浆
		SceneObj obj = PlayerStage.tileMapMng.HasMagmaAround(xPos, yPos);
		if(obj != null)
        {
            if(obj.sceneObjType == SceneObjType.Magma)
            {
				ToDissolve();
            }
        }
        else
        {
			ToGravel();
		}

		EventGenerator.FireEvent<AchievementType, int, AchievementUpdateType, int>(GeneratorType.AchievementUpdate, AchievementType.destroynum, 1, AchievementUpdateType.add);
	}

	/// <summary>
	/// The wall is destroyed before its replacement is created at the same layer and cell. The tile
	/// map is then rebuilt and a break effect is placed above the cell.
	/// </summary>
	private void ToGravel()
    {
		ReplaceSprite data = GetReplaceSprite(TileBehaviorType.Knock);
		if (data != null)
		{
			TileData tileData = new TileData(layer, xPos, yPos, data.spriteId, null);
			DestroyOneself();
			PlayerStage.tileMapMng.CreateSceneObj(tileData, true);
			PlayerStage.tileMapMng.BuildMapTileMap();//重新生成地图消除的格子掩去
			ParticleCtrl particle = ParticlePool.Instance.GetObject("Prefabs/Effect/TileBreak");
			particle.TurnOn = true;
			particle.trans.position += new Vector3(0, 2f, 0);
			particle.SetObstacleLayer(xPos, yPos, CanvasWeight.Weight2);
		}
	}

	/// <summary>
	/// Takes the Knock replacement, then its FireDissolve replacement, and does nothing if either
	/// is missing. The floor on layer 1 is dissolved two frames later, after the new object is in
	/// place.
	/// </summary>
	private void ToDissolve()
    {
		ReplaceSprite data = GetReplaceSprite(TileBehaviorType.Knock);
		if (data != null)
		{
			data = GetReplaceSprite(TileBehaviorType.FireDissolve,data);
			if (data != null)
			{
				TileData tileData = new TileData(layer, xPos, yPos, data.spriteId, null);
				DestroyOneself();
				PlayerStage.tileMapMng.CreateSceneObj(tileData, true);
				ParticleCtrl particle = ParticlePool.Instance.GetObject("Prefabs/Effect/TileBreak");
				particle.TurnOn = true;
				particle.trans.position += new Vector3(0, 2f, 0);
				particle.SetObstacleLayer(xPos, yPos, CanvasWeight.Weight2);

				TimerManager.StartFramer(2, TimeMode.Once, () => {
					Floor floor = PlayerStage.tileMapMng.GetSceneObj(1, xPos, yPos) as Floor;
					if (floor != null)
					{
						floor.Dissolve();
					}
				});
			}
		}
	}
}
