/*
 * A fixed shooter with max hp of 10 and range of 5, whose hp is kept in sceneObjDynamic.intParam.
 * It holds at most one pooled projectile effect, which is attached at the weapon point, detached
 * into world space, and then either handed off or recycled. GetHeight measures a launch point
 * against the line of the turret's facing.
 */
using UnityEngine;
using DraviLix;

public class Turret : Actor {
    #region Member
    private ParticleCtrl arrows;
    #endregion

    #region 角色属性
    public override int hp {
        get {
            return (int)this.sceneObjDynamic.intParam;
        }
        set {
            this.sceneObjDynamic.intParam = value;
        }
    }

    public override int maxHp {
        get {
            return 10;
        }
    }

    public override int attackRange {
        get {
            return 5;
        }
    }

    public bool IsCreate() {
        return this.sceneObjDynamic.intParam4 > 0;
    }
    #endregion

    #region 炮台
    /// <summary>
    /// Requires actorCanvas, since the effect is parented to its weaponPoint. Unlike a guarded
    /// version, there is no early return here.
    /// </summary>
    public void AddArrows() {
        arrows = ParticlePool.Instance.GetObject("Prefabs/Effect/jian");
        arrows.TurnOn = true;
        arrows.SetObstacleLayer(this.xPos, this.yPos, CanvasWeight.Weight2);
        Utils.SetTransParent(arrows.gameObject, this.actorCanvas.weaponPoint);
    }

    public void ResetArrowsPos() {
        if (this.arrows != null) {
            var cameraCtrl = FollowCamera.Instance.followCamera;
            this.arrows.transform.parent = null;
            // The effect is detached first, so the position assigned next is a world position with
            // z forced to 0.
            Vector3 point = this.actorCanvas.weaponPoint.position;
            point.z = 0;
            this.arrows.transform.position = point;
        }
    }

    public void RecycleArrow() {
        PoolCtrl.Revert(this.arrows);
        this.arrows = null;
    }

    /// <summary>
    /// Hands the effect to the caller and clears the field, so RecycleArrow no longer returns it to
    /// the pool.
    /// </summary>
    public CanvasRender GetCurArrows() {
        var temp = this.arrows;
        this.arrows = null;
        return temp;
    }

    /// <summary>
    /// 获取发射高度
    /// </summary>
    /// <returns></returns>
    public float GetHeight(Vector3 _sendPoint) {
        float _height = 0;
        var point = Utils.CoordinationToPoint(xPos, yPos);
        int _xPos = 0;
        int _yPos = 0;
        Utils.GetNextPoint(this.moveDir, this.xPos, this.yPos, out _xPos, out _yPos, 1);
        var otherPoint = Utils.CoordinationToPoint(_xPos, _yPos);
        // Evaluates, at _sendPoint.x, the line through this tile's point and the next tile along
        // moveDir. The result is how far _sendPoint lies above that line. Example: points (0,0)
        // and (2,1) give slope 0.5; at sendPoint (4,3) the line is at 2, so the height is 1.
        _height = (otherPoint.y - point.y) / (otherPoint.x - point.x) * (_sendPoint.x - point.x) + point.y;
        _height = _sendPoint.y - _height;
        return _height;
    }
    #endregion

    public override void OnDeath() {
        this.DestroyOneself();
    }
}
