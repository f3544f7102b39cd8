/*
 * On init, a sprite-animated pillar is set to play with PlayToFrame(0). When its animation
 * completes, the collider on its canvas is destroyed.
 */
using UnityEngine;
using DG.Tweening;

public class Pillar : TileAssembly
{
    protected override void OnInit()
    {
        SpriteAnimCanvas spriteAnimCanvas = canvas as SpriteAnimCanvas;
        if (spriteAnimCanvas != null)
        {
            spriteAnimCanvas.AnimationCompleted = OnAnimationComplete;
            spriteAnimCanvas.PlayToFrame(0);
        }
    }

    protected void OnAnimationComplete(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
    {
        Object.Destroy(canvas.GetComponent<Collider>());
    }
}
