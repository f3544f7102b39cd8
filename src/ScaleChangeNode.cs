/*
 * Tweens an actor's canvas scale from its current value to a target over 0.2 seconds on a linear
 * curve. The node finishes when the curve's end callback sets actionResult to Success.
 */
using System;
using UnityEngine;

public class ScaleChangeNode : PerformNode
{
    private Actor actor;
    private float scale;

    public void SetScale(Actor _actor, float _scale)
    {
        actor = _actor;
        scale = _scale;
    }

    protected override void OnEnter()
    {
        Curve.StartCurve(Ease.Type.Linear,
                     actor.actorCanvas.scale,
                     scale,
                     0.2f,
                     (v) =>
                     {
                         // ResetData may clear actor while the curve is still running, and any
                         // steps after that are dropped.
                         if (actor != null)
                         {
                             actor.actorCanvas.scale = v;
                         }
                     },
                     () =>
                     {
                         this.actionResult = ActionResult.Success;
                     });
    }

    public override void ResetData()
    {
        base.ResetData();

        actor = null;
        scale = 0f;

    }
}
