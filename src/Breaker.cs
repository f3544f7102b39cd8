/*
 * Represents a breakable container whose broken state lives in sceneObjDynamic.boolParam.
 * OpenBreak swaps in the Knock sprite and plays effects. It then hands out the RewardData reward,
 * opens any linked area and finally raises onBreak. When OnInit finds the flag already set, it
 * restores the broken look without giving rewards again.
 */
using tk2dRuntime.TileMap;
using UnityEngine;
using System;

public class Breaker : TileAssembly
{
    public Action<Breaker> onBreak;

    private SpriteCanvas spriteCanvas;

    /// <summary>
    /// Reads breakType from the current sprite's definition, falling back to Crock when there is no
    /// SpriteCanvas.
    /// </summary>
    public BreakType breakType
    {
        get
        {
            if (spriteCanvas != null)
            {
                return spriteCanvas.collectionData.spriteDefinitions[spriteCanvas.spriteId].breakType;
            }
            return BreakType.Crock;
        }
    }

    protected override void OnInit()
    {
        base.OnInit();
        spriteCanvas = GetCanvas<SpriteCanvas>();
        // An already broken container takes the Knock sprite, leaves the minimap and loses the
        // collider on whatever canvas ChangeSprite left in place, so it can't be hit again.
        if (sceneObjDynamic != null && sceneObjDynamic.boolParam)
        {
            ChangeSprite(TileBehaviorType.Knock);
            PlayerStage.tileMapMng.RemoverMinMapIcon(this);
            UnityEngine.Object.Destroy(canvas.GetComponent<Collider>());
        }
    }

    public bool isBreak
    {
        get
        {
            return sceneObjDynamic.boolParam;
        }
    }

    public void OpenBreak(bool _hasBat)
    {
        ChangeSprite(TileBehaviorType.Knock);

        // This flag is what isBreak reports and what OnInit checks to restore the broken state.
        sceneObjDynamic.boolParam = true;

        ParticleCtrl particle1 = ParticlePool.Instance.GetObject("Prefabs/Effect/TreasureEffct");
        if (particle1 != null)
        {
            particle1.TurnOn = true;
            particle1.SetObstacleLayer(xPos, yPos, CanvasWeight.Weight2);
            particle1.transform.position = position;
        }

        if (_hasBat)
        {
            ParticleCtrl particle2 = ParticlePool.Instance.GetObject("Prefabs/Effect/Bats");
            if (particle2 != null)
            {

                particle2.TurnOn = true;
                particle1.transform.position = position;
                particle2.transform.position = position;
                particle2.SetObstacleLayer(xPos, yPos, CanvasWeight.Weight2);
            }
            // The bat sound plays once, a quarter second after the break.
            TimerManager.StartTimer(0.25f, TimeMode.Once, delegate
            {
                AudioSourceManager.Instance.PlaySound("batsound", false);
            });
        }

        RewardData configData = LoaderManager.Instance.GetConfigData<RewardData>(sceneObjData.relevanceID);
        if (configData != null)
        {
            // A positive lotteryID opens the lottery window instead of dropping items; the same
            // relevanceID keys both the reward lookup and the drop.
            if (configData.lotteryID > 0)
            {
                bool _isSound = true;
                LotteryWindow lotteryWindow = UIManager.Instance.OpenWindow<LotteryWindow>(false);
                lotteryWindow.SetDataToSlots(configData.lotteryID, _isSound);
            }
            else
            {
                DropItemCtrl.StartDropItem(sceneObjData.relevanceID, position, 1f);
            }
        }

        if (!string.IsNullOrEmpty(sceneObjData.openArea))
        {
            PlayerStage.tileMapMng.TileArea(sceneObjData.openArea);
        }

        AudioSourceManager.Instance.PlaySound("reward", false);

        // Listeners are told only after the sprite, reward, area and sound have been handled.
        if (onBreak != null)
        {
            onBreak.Invoke(this);
        }
    }

    /// <summary>
    /// Looks up the behaviour's replacement in the raw tile's sprite definition. When one exists,
    /// the old canvas goes back to its pool and a pooled canvas for the new sprite takes its place,
    /// with the same parent, draw order, position and obstacle layer. Without a replacement nothing
    /// changes.
    /// </summary>
    private void ChangeSprite(TileBehaviorType tilebehaviorType)
    {
        int tileFromRawTile = BuilderUtil.GetTileFromRawTile(spriteId);
        ReplaceSprite replaceSprite = PlayerStage.tileMapMng.tileMap.SpriteCollectionInst.spriteDefinitions[tileFromRawTile].GetReplaceSprite(tilebehaviorType);
        if (replaceSprite != null && spriteCanvas != null)
        {
            Transform parent = spriteCanvas.transform.parent;
            PoolCtrl.Revert(spriteCanvas);
            this.canvas = SpriteCanvasPool.Instance.GetSpriteCanvas("newsence", replaceSprite.spriteId);
            this.canvas.name = "Breaker";
            this.canvas.SetObstacleLayer(xPos, yPos, CanvasWeight.Weight1);
            Utils.SetTransParent(this.canvas.gameObject, parent);
            this.canvas.transform.position = position;
            canvas.gameObject.layer = LayerManager.obstacleLayer;
        }
    }
}
