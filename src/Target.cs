/*
 * Keeps one static selection marker: a locked scene object plus a pooled SpriteCanvas placed at
 * its position. LockTarget moves the marker to a new object, UnLockTarget releases it only when
 * given the currently locked object, and ClearTarget releases it unconditionally. The canvas is
 * fetched lazily through GetSpriteCanvas and handed back to PoolCtrl on release.
 */
using UnityEngine;

/// <summary>
/// 光标
/// </summary>
public class Target 
{
    private static SceneObj sceneObj = null;
    private static SpriteCanvas spriteCanvas;

    public static void LockTarget(SceneObj _sceneObj) 
    {
        // Turrets, slings and portals never receive the marker; the call returns without changing
        // the current lock.
        if (_sceneObj.sceneObjType == SceneObjType.Turret || _sceneObj.sceneObjType == SceneObjType.Sling || _sceneObj.sceneObjType == SceneObjType.Portal) 
        {
            return;
        }
        if (Target.sceneObj != _sceneObj)
        {
            Target.sceneObj = _sceneObj;
            Target.spriteCanvas = Target.GetSpriteCanvas();
            Target.spriteCanvas.SetObstacleLayer(_sceneObj.xPos, _sceneObj.yPos, CanvasWeight.Weight2);
            Target.spriteCanvas.transform.position = _sceneObj.position;
        }
    }

    public static void UnLockTarget(SceneObj _sceneObj) 
    {
        if (Target.sceneObj ==_sceneObj)
        {
            PoolCtrl.Revert(Target.spriteCanvas);
            Target.spriteCanvas = null;
            Target.sceneObj = null;
        }
    }

    public static void ClearTarget() 
    {
        PoolCtrl.Revert(Target.spriteCanvas);
        Target.spriteCanvas = null;
        Target.sceneObj = null;
    }

    public static SpriteCanvas GetSpriteCanvas() 
    {
        if (Target.spriteCanvas == null)
        {
            Target.spriteCanvas = SpriteCanvasPool.Instance.GetSpriteCanvas("newsence", "xuanzhong");
            return Target.spriteCanvas;
        }
        else 
        {
            return Target.spriteCanvas;
        }
    }
}
