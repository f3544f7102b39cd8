/*
 * A chest whose opened state persists in sceneObjDynamic.boolParam. Open plays the animation, sets
 * the flag and spawns an effect. It then either opens a free lottery window (lotteryID > 0) or
 * drops items for relevanceID. It also plays a sound, may open an area, and removes the minimap
 * icon. OnAnimationComplete removes the collider, sets animEnd, and destroys the chest when isPass
 * is set.
 */
using System;
using UnityEngine;
using DraviLix;

public class Treasure : TileAssembly {
    #region Member
    public bool animEnd;
    #endregion

    #region GetValue
    public bool isOpen {
        get {
            return this.sceneObjDynamic.boolParam;
        }
    }
    #endregion

    protected override void OnInit() {
        this.animEnd = false;
        SpriteAnimCanvas spriteAnimator = this.canvas as SpriteAnimCanvas;
        if (spriteAnimator != null) {
            spriteAnimator.AnimationCompleted = OnAnimationComplete;
        }
        // Only a present, false flag shows the closed frame. An opened chest, or one with no
        // sceneObjDynamic, goes to the else branch. That branch shows the last frame one frame
        // later and finishes it without giving rewards.
        if (this.sceneObjDynamic != null && this.sceneObjDynamic.boolParam == false) {
            if (spriteAnimator != null) {
                spriteAnimator.PlayToFrame(0);
            }
        } else {
            TimerManager.StartFramer(1, TimeMode.Once, () => {
                if (spriteAnimator != null) {
                    spriteAnimator.PlayerToEnd();
                }
                this.OnAnimationComplete(null, null);
                PlayerStage.tileMapMng.RemoverMinMapIcon(this);
            });
           
        }
    }

    public void Open() {
        // Once the flag is set, repeated calls do nothing. If sceneObjDynamic is null, this guard
        // never stops Open and the opened state is not recorded.
        if (this.sceneObjDynamic != null && this.sceneObjDynamic.boolParam == true) {
            return;
        }
        SpriteAnimCanvas spriteAnimator = this.canvas as SpriteAnimCanvas;
        if (spriteAnimator != null) {
            spriteAnimator.Play();
        }
        if (this.sceneObjDynamic != null) {
            this.sceneObjDynamic.boolParam = true;
        }
        ParticleCtrl ctrl = ParticlePool.Instance.GetObject("Prefabs/Effect/TreasureEffct");
        ctrl.TurnOn = true;
        ctrl.SetObstacleLayer(this.xPos, this.yPos, CanvasWeight.Weight2);
        ctrl.transform.position = this.position;
        RewardData configData = LoaderManager.Instance.GetConfigData<RewardData>(this.sceneObjData.relevanceID);
        if (configData != null)
        {
            if (configData.lotteryID > 0)
            {
                bool isFree = true;
                UIManager.Instance.OpenWindow<LotteryWindow>(false).SetDataToSlots(configData.lotteryID, isFree);
            }
            else
            {
                DropItemCtrl.StartDropItem(sceneObjData.relevanceID, position, 1f);
            }
        }
        // The sound depends only on relevanceID being positive, not on whether a config entry was
        // found: "reward" if so, otherwise "floorcrash".
        if (this.sceneObjData.relevanceID > 0) {
            AudioSourceManager.Instance.PlaySound("reward", false);
        } else {
            AudioSourceManager.Instance.PlaySound("floorcrash", false);
        }
        if (!string.IsNullOrEmpty(this.sceneObjData.openArea)) {
            PlayerStage.tileMapMng.TileArea(this.sceneObjData.openArea);
        }

        PlayerStage.tileMapMng.RemoverMinMapIcon(this);
        // With no animator no completion callback comes, so the chest is finished here directly.
        if (spriteAnimator == null) {
            this.OnAnimationComplete(null, null);
        }
    }

    protected void OnAnimationComplete(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip) {
        // Removes the Collider component. Afterwards animEnd reads true.
        UnityEngine.Object.Destroy(this.canvas.GetComponent<Collider>());
        this.animEnd = true;
        if (this.sceneObjData.isPass) {
            DestroyOneself();
        }
    }
}
