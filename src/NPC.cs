/*
 * Drives an NPC tile. OnInit loads its NPCInfo from the scene data's relevanceID, looks up an
 * alternate sprite by the info's clickedPath, sets actor canvases standing, and starts an endless
 * bobbing loop when positionType is above zero. ReplaceSprite sets the shared boolParam flag once
 * and swaps the sprite canvas for the alternate one, and OnInit repeats that swap when the flag
 * was already set. FaceToObj acts only on actor canvases and ShowGunsight only on sprite canvases.
 */
using UnityEngine;
using DG.Tweening;

public class NPC : TileAssembly
{
    public NPCInfo npcInfo;

    /// <summary>
    /// A value of -1 means there is no alternate sprite, and ReplaceSpriteName then does nothing.
    /// </summary>
    private int replaceSpriteId = -1;
    private ParticleCtrl particCtrl;
    private long mUpCurveID;
    private float mPreviewPosY;

    public int npcConfigID
    {
        get
        {
            // Falls back to 0, or to "???" for the name, when no NPCInfo was loaded.
            if (npcInfo == null) return 0;
            return npcInfo.configID;
        }
    }

    public string npcName
    {
        get
        {
            if (npcInfo == null) return "???";
            return npcInfo.name;
        }
    }

    protected override void OnInit()
    {
        base.OnInit();

        npcInfo = NPCInfo.NewNPCInfo(sceneObjData.relevanceID);

        if (npcInfo != null && !string.IsNullOrEmpty(npcInfo.clickedPath))
        {
            var spriteCanvas = canvas as SpriteCanvas;
            replaceSpriteId = spriteCanvas.sprite.Collection.GetSpriteIdByName(npcInfo.clickedPath);
        }
        else
        {
            replaceSpriteId = -1;
        }

        var actorCanvas = canvas as ActorCanvas;
        if (actorCanvas != null)
        {
            actorCanvas.Play("stand");
            actorCanvas.fbxRoot.transform.localScale = Vector3.one;
        }

        // Reapplies a swap saved in the dynamic state, using the replaceSpriteId resolved just
        // above.
        if (sceneObjDynamic.boolParam)
        {
            ReplaceSpriteName();
        }

        //上下浮动表现
        if (npcInfo != null && npcInfo.positionType > 0)
        {
            mUpCurveID = Curve.GenerInstanceID();
            // The bob starts one unit below the current height, rises back to the original
            // position and falls again, and each leg takes 2 seconds.
            mPreviewPosY = canvas.trans.localPosition.y - 1f;
            MovePreviewUp();
        }
    }


    public void ReplaceSprite()
    {
        if (!sceneObjDynamic.boolParam)
        {
            sceneObjDynamic.boolParam = true;
            ReplaceSpriteName();
        }
    }

    private void ReplaceSpriteName()
    {
        // Uses the same pooled canvas swap as the well tile, but keyed by the sprite id resolved
        // in OnInit and layered at Weight2.
        if (replaceSpriteId != -1)
        {
            var spriteCanvas = canvas as SpriteCanvas;
            if (spriteCanvas != null)
            {
                var parent = spriteCanvas.transform.parent;

                PoolCtrl.Revert(spriteCanvas);

                canvas = SpriteCanvasPool.Instance.GetSpriteCanvas("newsence", replaceSpriteId);

                spriteCanvas = canvas as SpriteCanvas;
                spriteCanvas.name = "Breaker";
                spriteCanvas.SetObstacleLayer(xPos, yPos, CanvasWeight.Weight2);
                Utils.SetTransParent(spriteCanvas.gameObject, parent);
                spriteCanvas.transform.position = position;
                spriteCanvas.gameObject.layer = LayerManager.obstacleLayer;

                int headTag = spriteId & unchecked((int)0xff000000);
                spriteCanvas.headtag = headTag;
            }
        }
    }

    /// <summary>
    /// 转向指定对象
    /// </summary>
    public void FaceToObj(SceneObj _sceneObj)
    {
        ActorCanvas actorCanvase = canvas as ActorCanvas;
        if (actorCanvase != null)
        {
            Vector3 pos = this.position;
            Vector3 targetPos = _sceneObj.position;
            // The direction from this NPC to the target becomes a sprite direction and is stored
            // in moveDir before the actor is turned.
            moveDir = Utils.ToSpriteDirection(targetPos - pos);
            actorCanvase.SetCurveDirection(moveDir);
        }
    }

    /// <summary>
    /// 显示瞄准光靶
    /// </summary>
	public virtual void ShowGunsight()
	{
		SpriteCanvas spriteCanvas = canvas as SpriteCanvas;
		if (spriteCanvas != null)
		{
			ParticleCtrl objCtrl = null;
			// The indicator is fetched from the pool only on the first call and reused on later
			// calls.
			if (indicator == null)
			{
				indicator = ParticlePool.Instance.GetObject("Prefabs/effect/magicmatrix");
				objCtrl = indicator as ParticleCtrl;
			}
			else
			{
				objCtrl = indicator as ParticleCtrl;
			}
			
			objCtrl.SetObstacleLayer(xPos, yPos, CanvasWeight.Weight2);
			objCtrl.duration = Mathf.Epsilon;
			objCtrl.TurnOn = true;
			Utils.SetTransParent(objCtrl.gameObject, canvas.transform);
			
			Vector3 center = spriteCanvas.GetCenter();
			objCtrl.transform.position = center;
		}
	}

    private void MovePreviewUp()
    {
        // Each leg's completion callback starts the opposite leg, so the up and down curves
        // alternate under the same id while canvas is non-null.
        Curve.StartCurve(canvas.gameObject, mUpCurveID, Ease.Type.Smooth, mPreviewPosY, mPreviewPosY + 1, 2f, (v) =>
        {
            if (canvas != null)
            {
                Utils.SetLocalPositionY(canvas.trans, v);
            }

        }, () =>
        {
            if (canvas != null)
            {
                MovePreviewDown();
            }
        });
    }

    private void MovePreviewDown()
    {
        Curve.StartCurve(canvas.gameObject, mUpCurveID, Ease.Type.Smooth, mPreviewPosY + 1, mPreviewPosY, 2f, (v) =>
        {
            if (canvas != null)
            {
                Utils.SetLocalPositionY(canvas.trans, v);
            }

        }, () =>
        {
            if (canvas != null)
            {
                MovePreviewUp();
            }
        });
    }

    public override void Destroy()
    {
        mUpCurveID = 0;

        base.Destroy();
    }

}
