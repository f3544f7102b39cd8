/*
 * Wraps a tile object whose canvas is an ActorCanvas, so a character can be posed and animated on
 * the map. OnInit takes the canvas that the base class has already set, shows its model and picks
 * a starting facing, then forces the "stand" clip. The direction and play methods first store the
 * facing in moveDir, which also writes it into sceneObjDynamic. They then pass the facing and clip
 * on to the canvas, and do nothing more when the canvas is not an ActorCanvas.
 */
using System;
using UnityEngine;

public class ActorModel : TileAssembly
{
    public ActorCanvas actorCanvas;

    protected override void OnInit()
    {
        base.OnInit();
        // The cast yields null for sprite canvases, and every later call checks for that, so this
        // class also works without an actor model.
        actorCanvas = canvas as ActorCanvas;
        if (actorCanvas != null)
        {
            actorCanvas.actorFBX.gameObject.SetActive(true);
        }

        // A stored direction of -1 means no runtime facing has been saved, so the static scene
        // data's direction is used; otherwise the saved value is cast back to MoveDirection.
        if (sceneObjDynamic.direction == -1)
        {
            if (sceneObjData != null)
            {
                moveDir = sceneObjData.direction;
            }
        }
        else
        {
            moveDir = (MoveDirection)sceneObjDynamic.direction;
        }

        // 更新actorcanvas方向
        SetDirection(moveDir);

        ForcePlayAnimation("stand");
    }

    public override void Destroy()
    {
        if (actorCanvas != null)
        {
            // The weapon is removed while the canvas is still held, because base.Destroy returns
            // the canvas to the pool.
            actorCanvas.RemoveWeapon();
        }
        base.Destroy();
    }

    public void PlayAnimation(MoveDirection _direction, string _clipName, float _speed = 1.0f, Action _trigger = null, Action _complete = null)
    {
        moveDir = _direction;
        if (actorCanvas != null)
        {
            actorCanvas.SetCurveDirection(_direction);
            actorCanvas.Play(_clipName, _speed, _trigger, _complete);
        }
    }

    public void SetCurveDirection(MoveDirection _direction)
    {
        moveDir = _direction;
        if (actorCanvas != null)
        {
            actorCanvas.SetCurveDirection(_direction);
        }
    }

    public void SetDirection(MoveDirection _direction)
    {
        moveDir = _direction;
        if (actorCanvas != null)
        {
            actorCanvas.SetDirection(_direction);
        }
    }

    public void ForcePlayAnimation(string _clipName)
    {
        if (actorCanvas != null)
        {
            actorCanvas.ForcePlay(_clipName);
        }
    }
}
