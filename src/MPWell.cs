/*
 * Models a one-use well tile. Drinking refills the player's MP and HP and the slave's, then sets
 * the scene object's stored flag, which use reads back. Because that flag persists, OnInit
 * re-applies the used state on load: it swaps the sprite, removes the minimap icon and destroys
 * the collider.
 */
using UnityEngine;
using DG.Tweening;

public class MPWell : TileAssembly
{

    public bool use
    {
        get { return sceneObjDynamic.boolParam; }
    }
    protected override void OnInit()
    {
        base.OnInit();
        // Order matters here: the sprite swap replaces canvas, so the collider destroyed
        // afterwards is the one on the new canvas.
        if (sceneObjDynamic != null && sceneObjDynamic.boolParam)
        {
            ReplaceSpriteName();
            PlayerStage.tileMapMng.RemoverMinMapIcon(this);
            Object.Destroy(canvas.GetComponent<Collider>());
        }
    }

    public void Drinking()
    {
        // The flag is set before any effect runs, so a second call does nothing.
        if (!sceneObjDynamic.boolParam)
        {
            sceneObjDynamic.boolParam = true;
            ReplaceSpriteName();

            PlayerInfo.instance.mp = PlayerInfo.instance.maxMp;
            PlayerInfo.instance.hp = PlayerInfo.instance.maxHp;

            Player player = PlayerStage.Instance.player;
            if (player != null)
            {
                ParticleCtrl effectCtrl = ParticlePool.Instance.GetObject("Prefabs/Effect/huilan");
                effectCtrl.TurnOn = true;
                Utils.SetTransParent(effectCtrl.gameObject, PlayerStage.Instance.player.canvas.transform);
                effectCtrl.SetObstacleLayer(player.xPos, player.yPos, CanvasWeight.Weight1);
            }

            Slave slave = PlayerStage.Instance.slave;
            if (slave != null)
            {
                slave.hp = slave.maxHp;
                slave.mp = slave.maxMp;
            }


            AudioSourceManager.Instance.PlaySound("hpmp");
        }
    }

	private void ReplaceSpriteName()
	{
		ReplaceSprite replaceSprite = GetReplaceSprite(TileBehaviorType.Replace);
        
        if (replaceSprite != null)
        {
            SpriteCanvas spriteCanvas = canvas as SpriteCanvas;
            if (spriteCanvas != null)
            {
                // The parent is read before the old canvas goes back to the pool, so the new
                // canvas can be placed under the same parent.
                var parent = spriteCanvas.transform.parent;

                PoolCtrl.Revert(spriteCanvas);

                canvas = SpriteCanvasPool.Instance.GetSpriteCanvas("newsence", replaceSprite.spriteId);

                spriteCanvas = canvas as SpriteCanvas;
                spriteCanvas.name = "MPWell";
                spriteCanvas.SetObstacleLayer(xPos, yPos, CanvasWeight.Weight1);
                Utils.SetTransParent(spriteCanvas.gameObject, parent);
                spriteCanvas.transform.position = position;
                spriteCanvas.gameObject.layer = LayerManager.obstacleLayer;

                // Keeps only the top byte of the old spriteId; for example, 0x12345678 gives
                // 0x12000000.
                int headTag = spriteId & unchecked((int)0xff000000);
                spriteCanvas.headtag = headTag;
            }
        }
	}
}
