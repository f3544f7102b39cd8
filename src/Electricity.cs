/*
 * A tile that plays its animation and exposes a child sendPoint at the sprite's put point. It can
 * slide to another grid coordinate over 0.4 seconds and keeps a list of BoltPath objects attached
 * to it. moveing is true while a slide is in progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Electricity :TileAssembly
{
    SpriteCanvas spriteCanvas;
    public bool moveing;
    public GameObject sendPoint;
    public List<BoltPath> boltPaths = new List<BoltPath>();

    protected override void OnInit()
    {
        base.OnInit();
        spriteCanvas = canvas as SpriteCanvas;
        SpriteAnimCanvas spriteAnimator = canvas as SpriteAnimCanvas;
        if (spriteAnimator != null)
        {
            spriteAnimator.Play();
        }
        // sendPoint is a plain child object created here and destroyed in Destroy.
        sendPoint = new GameObject();
        sendPoint.transform.parent = canvas.transform;
        sendPoint.transform.localPosition = spriteCanvas.GetPutPoint();
    }

    public override void Destroy()
    {
        base.Destroy();
        GameObject.Destroy(sendPoint);
    }

    public void MoveTo(int _xPos, int _yPos)
    {
        // The slide starts from this tile's grid coordinate, not its current position. MoveTo does
        // not change xPos or yPos.
        Vector3 start = PlayerStage.Instance.CoordinateToPostion(this.xPos, this.yPos);
        Vector3 last = PlayerStage.Instance.CoordinateToPostion(_xPos, _yPos);
        curveCtrl.StartCurve(curveId, Ease.Type.Linear, start, last, 0.4f, (v) =>
        {
            moveing = true;
            this.position = v;
            canvas.transform.position = position;
        }, () =>
        {
            moveing = false;
        });
    }

    public void AddBoltPath(BoltPath _boltPath)
    {
        // The Contains check keeps each BoltPath in the list only once.
        if (!boltPaths.Contains(_boltPath))
        {
            boltPaths.Add(_boltPath);
        }
    }
    public void RemoverBoltPath(BoltPath _boltPath)
    {
        // Removing a path that is not in the list leaves the list unchanged.
        boltPaths.Remove(_boltPath);
    }
}
