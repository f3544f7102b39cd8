/*
 * A one-shot floor trigger that fires when the player steps on it. Firing sets
 * sceneObjDynamic.boolParam, opens an area, and plays the tile's animation. When the animation
 * completes, the Door encoded in relevanceID is opened. The persisted flag also decides the
 * initial look: a fired trigger shows its last frame with weight 0, an unfired one frame 0 with
 * weight 1. StopThingNode(true) at the step is paired with StopThingNode(false) when the animation
 * finishes, or at once when there is none.
 */
using UnityEngine;
using DraviLix;

public class TileTrigger : TileAssembly {
    protected override void OnInit() {
        SpriteAnimCanvas spriteAnimator = this.canvas as SpriteAnimCanvas;
        if (spriteAnimator != null) {
            // Assigns rather than adds the handler, replacing any earlier completion callback.
            spriteAnimator.AnimationCompleted = this.OnAnimationComplete;
        }
        // Subscribes only if a player exists at init. Destroy unsubscribes under the same check.
        if (PlayerStage.Instance != null && PlayerStage.Instance.player != null) {
            PlayerStage.Instance.player.coordinateChange += this.PlayerCoordinateChange;
        }
        if (this.sceneObjDynamic.boolParam) {
            if (spriteAnimator != null) {
                spriteAnimator.PlayerToEnd();
            }
            if (this.canvas != null) {
                this.canvas.SetObstacleLayer(this.xPos, this.yPos, CanvasWeight.Weight0);
            }

        } else {
            if (spriteAnimator != null) {
                spriteAnimator.PlayToFrame(0);
            }
            if (this.canvas != null) {
                this.canvas.SetObstacleLayer(this.xPos, this.yPos, CanvasWeight.Weight1);
            }
        }
    }

    protected void OnAnimationTriggerEvent(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frame) {
    }

    /// <summary>
    /// relevanceID packs an x, y and layer that GridMap decodes. Only a Door found there is acted
    /// on; any other object type is ignored.
    /// </summary>
    protected void OnAnimationComplete(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip) {
        // Lifts the stop before the lookup, so the stop is released even when no target object
        // exists.
        PlayerStage.Instance.StopThingNode(false);
        int tempX = GridMap.GetX(sceneObjData.relevanceID);
        int tempY = GridMap.GetY(sceneObjData.relevanceID);
        int tempLayer = GridMap.GetLayer(sceneObjData.relevanceID);
        SceneObj sceneObj = PlayerStage.Instance.GetSceneObj(tempX, tempY, tempLayer);
        if (sceneObj == null) {
            return;
        }
        SceneObjType type = sceneObj.sceneObjType;
        switch (type) {
            case SceneObjType.Door:
                Door door = sceneObj as Door;
                door.OpenDoor();
                break;
            default:
                break;
        }
    }

    public override void Destroy() {
        base.Destroy();
        if (PlayerStage.Instance != null && PlayerStage.Instance.player != null) {
            PlayerStage.Instance.player.coordinateChange -= this.PlayerCoordinateChange;
        }
    }

    private void PlayerCoordinateChange(SceneObj _sceneobj, int _lastX, int _lastY) {
        if (this.sceneObjDynamic.boolParam) {
            return;
        }
        // The handler is attached to the player's event, so this compares the player's new tile
        // with the trigger's tile.
        if (this.xPos == _sceneobj.xPos && this.yPos == _sceneobj.yPos) {
            PlayerStage.Instance.StopThingNode(true);

            if (!string.IsNullOrEmpty(this.sceneObjData.openArea)) {
                PlayerStage.tileMapMng.TileArea(this.sceneObjData.openArea);
            }
            SpriteAnimCanvas spriteAnimator = this.canvas as SpriteAnimCanvas;
            if (this.canvas != null) {
                this.canvas.SetObstacleLayer(this.xPos, this.yPos, CanvasWeight.Weight0);
            }
            if (spriteAnimator != null) {
                // If Play returns false, the stop is lifted here at once instead of waiting for
                // OnAnimationComplete.
                if (!spriteAnimator.Play()) {
                    PlayerStage.Instance.StopThingNode(false);
                }
            } else {
                PlayerStage.Instance.StopThingNode(false);
            }

            // Set last, so every later step on this tile returns at the first check.
            this.sceneObjDynamic.boolParam = true;
        }
    }
}
