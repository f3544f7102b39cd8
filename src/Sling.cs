/*
 * A stationary attacker with a fixed range of 6 and max hp of 10, whose current hp is kept in
 * sceneObjDynamic.intParam. It holds at most one pooled projectile effect. AddArrows attaches the
 * effect to the weapon point, ResetArrowsPos detaches it into world space, and GetCurArrows or
 * RecycleArrow releases it.
 */
using UnityEngine;
using DraviLix;

public class Sling : Actor {
    #region Member
    private ParticleCtrl arrows;
    #endregion
    #region 角色属性
    public override int attackRange {
        get {
            return 6;
        }
    }

    public override int hp {
        get {
            return (int)this.sceneObjDynamic.intParam;
        }
        set {
            this.sceneObjDynamic.intParam = value;
        }
    }

    /// <summary>
    /// Counts as created only when intParam4 is positive. Zero or a negative value means it is not.
    /// </summary>
    public bool IsCreate() {
        return this.sceneObjDynamic.intParam4 > 0;
    }

    public override int maxHp {
        get {
            return 10;
        }
    }
    #endregion

    #region
    public void AddArrows() {
        // Without an actorCanvas there is no weapon point to attach to, so no effect is taken and
        // arrows is left as it was.
        if (this.actorCanvas == null) {
            return;
        }
        arrows = ParticlePool.Instance.GetObject("Prefabs/Effect/firerock");
        arrows.TurnOn = true;
        arrows.SetObstacleLayer(this.xPos, this.yPos, CanvasWeight.Weight2);
        Utils.SetTransParent(arrows.gameObject, this.actorCanvas.weaponPoint);
    }

    public void RecycleArrow() {
        PoolCtrl.Revert(this.arrows);
        this.arrows = null;
    }

    public void ResetArrowsPos() {
        if (this.arrows != null) {
            this.arrows.transform.parent = null;
            Vector3 point = this.actorCanvas.weaponPoint.position;
            point.z = 0;
            this.arrows.transform.position = point;
        }
    }

    /// <summary>
    /// Hands the effect to the caller and clears the field, so a later RecycleArrow no longer
    /// returns that same effect to the pool.
    /// </summary>
    public CanvasRender GetCurArrows() {
        var temp = this.arrows;
        this.arrows = null;
        return temp;
    }
    #endregion

    /// <summary>
    /// Only removes the object and does not call base.OnDeath.
    /// </summary>
    public override void OnDeath() {
        this.DestroyOneself();
    }
}
