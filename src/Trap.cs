/*
 * An animated trap that runs callbacks supplied by the caller. Play stores one callback for an
 * animation event and one for completion. Each runs at most once per Play, because it is cleared
 * after being called. CurveCanvas builds the canvas after a delay and re-runs OnInit, which
 * rebinds the handlers, shows frame 0 and resets triggerValue to 0.
 */
using System;
using UnityEngine;
using DraviLix;

public class Trap : TileAssembly {
    public int triggerValue;
    private Action complete;
    private Action triggerEvent;


    protected override void OnInit() {
        SpriteAnimCanvas animCanvas = this.canvas as SpriteAnimCanvas;
        if (animCanvas != null) {
            animCanvas.AnimationEventTriggered = this.OnAnimationTriggerEvent;
            animCanvas.AnimationCompleted = this.OnAnimationComplete;
            animCanvas.PlayToFrame(0);
        }
        this.triggerValue = 0;
    }

    /// <summary>
    /// Each call replaces any pending callbacks. Without an animated canvas, complete runs
    /// immediately and triggerEvent never runs.
    /// </summary>
    public void Play(Action _triggerEvent = null, Action _complete = null) {
        this.complete = _complete;
        this.triggerEvent = _triggerEvent;
        SpriteAnimCanvas animCanvas = this.canvas as SpriteAnimCanvas;
        if (animCanvas != null) {
            animCanvas.Play();
        } else {
            if (this.complete != null) {
                this.complete();
            }
        }
    }

    /// <summary>
    /// After delta seconds, sets up the canvas with weight 1 on the obstacle layer at this tile's
    /// position. OnInit then hooks the animation, and only after that is _complete given this trap.
    /// </summary>
    public override void CurveCanvas(tk2dTileMap tileMap, float delta, Action<SceneObj> _complete) {
        TimerManager.StartTimer(delta, TimeMode.Once, () => {
            this.canvas = this.GetCanvas(tileMap);
            this.canvas.SetObstacleLayer(this.xPos, this.yPos, CanvasWeight.Weight1);
            this.canvas.transform.position = this.position;
            this.canvas.gameObject.layer = LayerManager.obstacleLayer;
            this.OnInit();
            if (_complete != null) {
                _complete(this);
            }
        });
    }

    /// <summary>
    /// Only the first animation event after Play invokes triggerEvent.
    /// </summary>
    protected void OnAnimationTriggerEvent(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frame) {
        if (this.triggerEvent != null) {
            this.triggerEvent();
            this.triggerEvent = null;
        }
    }

    protected void OnAnimationComplete(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip) {
        if (this.complete != null) {
            this.complete();
            this.complete = null;
        }
    }
}
