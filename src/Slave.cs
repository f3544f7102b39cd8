/*
 * A companion actor whose stats live in a SlaveInfo installed by SetSlaveInfo. That SlaveInfo also
 * drives a floating head UI for name, level, buffs and hp/mp, and restores saved buffs. Each turn,
 * SlaveBehavior returns a PerformNode that keeps the slave near the player, attacks a target in
 * reach, or moves to block enemies next to the player. Coordinate changes, actor removal and
 * combat start each recompute nearby mobs for additionEnemyChange. Destroy unsubscribes from those
 * events and returns the pooled UI objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class Slave : Actor {
    #region Member
    private SpriteCanvas mMinIcon;
    private SlaveName mSlaveName;
    private SlaveInfo slaveInfo;
    #endregion

    #region GetValue
    /// <summary>
    /// Falls back to a range of 1 until SetSlaveInfo has supplied a SlaveInfo. The other stat
    /// properties read slaveInfo without this check.
    /// </summary>
    public override int attackRange {
        get {
            if (slaveInfo != null) {
                return slaveInfo.attackRange;
            }
            return 1;
        }
    }

    public override int hp {
        get {
            return this.slaveInfo.hp;
        }
        set {
            this.slaveInfo.hp = value;
        }
    }

    public int level {
        get {
            return this.slaveInfo.level;
        }
        set {
            this.slaveInfo.level = value;
        }
    }
    #endregion
    #region Character
    protected override void OnInit() {
        base.OnInit();
    }
    #endregion

    #region Slave
    /// <summary>
    /// The order of steps matters. slaveInfo is stored first because GetSlaveName reads its name,
    /// level and scale. The head UI must exist before ResetValue and ResetLevelValue run, since
    /// both return early while mSlaveName is null.
    /// </summary>
    public void SetSlaveInfo(SlaveInfo _slaveinfo) {
        this.slaveInfo = _slaveinfo;
        this.actorInfo = this.slaveInfo;
        this.actorCanvas.fbxRoot.transform.localScale = Vector3.one * this.slaveInfo.scale;
        // Subscribes to a static event. Destroy removes the handler, so the subscription lasts for
        // the life of the slave.
        TileMapManager.sceneObjCoordinateChange += this.AdditionEnemyChange;
        mSlaveName = GetSlaveName();
        ResetValue();
        ResetLevelValue();
        this.InitAbilityImpact();
        // Each saved buff entry is rebuilt as a live BuffImpact. Its saved round and overlay count
        // are assigned after StartBuff, so the saved values are the ones left on the impact.
        foreach (var abils in actorInfo.buffInfos) {
            for (int i = 0; i < abils.Value.Count; i++) {
                var data = abils.Value[i];
                var impact = data.GetBuffImpact();
                impact.SetData(data, this, this.RemoveBuff);
                impact.StartBuff();
                impact.curRound = data.curRound;
                impact.overlayCount = data.overlayCount;
                this.buffImpact.Add(impact);
            }
        }

        this.tallyBook.ResetActorData();
        this.RegisterEvent(GeneratorType.SlaveAttribute, this.OnSlaveAttrChange);
    }

    public override void Destroy() {
        base.Destroy();
        PoolCtrl.Revert(this.mSlaveName);
        this.mSlaveName = null;
        PoolCtrl.Revert(this.mMinIcon);
        this.mMinIcon = null;
        TileMapManager.sceneObjCoordinateChange -= this.AdditionEnemyChange;
    }

    /// <summary>
    /// Runs only when a mob or this slave itself moves, and only if a listener is attached. The
    /// listener then receives the Mob-type neighbours within range 1.
    /// </summary>
    private void AdditionEnemyChange(SceneObj _actor, int _lastX, int _lastY) {
        if (_actor.sceneObjType == SceneObjType.Mob || _actor == this) {
            if (this.additionEnemyChange != null) {
                List<Actor> list = PlayerStage.tileMapMng.GetAdditionEnemyChange(this, 1, SceneObjType.Mob);
                this.additionEnemyChange(list);
            }
        }
    }

    /// <summary>
    /// Only the removal of an enemy triggers a recount. Removing a friendly actor leaves the list
    /// unchanged.
    /// </summary>
    protected override void OnActorRemove(Actor _actor) {
        if (CombatUtils.IsEnemy(this, _actor) && this.additionEnemyChange != null) {
            List<Actor> list = PlayerStage.tileMapMng.GetAdditionEnemyChange(this, 1, SceneObjType.Mob);
            this.additionEnemyChange(list);
        }
    }

    protected override void OnStartCombat() {
        if (this.additionEnemyChange != null) {
            List<Actor> list = PlayerStage.tileMapMng.GetAdditionEnemyChange(this, 1, SceneObjType.Mob);
            this.additionEnemyChange(list);
        }
    }

    /// <summary>
    /// Creates the head UI on first call and returns the cached instance afterwards. It needs
    /// canvas and slaveInfo to be set.
    /// </summary>
    SlaveName GetSlaveName() {
        if (this.mSlaveName == null) {
            this.mSlaveName = UIHeadPool.Instance.GetUIHead<SlaveName>("Prefabs/UIHead/SlaveName");
            Utils.SetTransParent(this.mSlaveName.gameObject, this.canvas.transform);
            this.mSlaveName.SetObstacleLayer(this, CanvasWeight.Weight3);
            this.mSlaveName.SetValue(this.position);
            this.mSlaveName.SetName(this.slaveInfo.name, Color.cyan);
            this.mSlaveName.UpdateLevel(this.slaveInfo.level);
            this.mSlaveName.UpdateBuff(this.buffImpact);
            return this.mSlaveName;
        }
        return this.mSlaveName;
    }

    /// <summary>
    /// Checks run in a fixed order, and the first match wins. A dead slave acts not at all. A set
    /// puppeter forces PerformChaoFengNode. An order from PerformMobAI is used even when its node
    /// is null. Next come catching up to the player, attacking, intercepting and closing in, and
    /// null is returned if nothing applies.
    /// </summary>
    protected PerformNode OnSlaveBehavior(out Actor _mob) {
        _mob = null;
        Player player = PlayerStage.Instance.player;
        if (this.tallyBook.isDeath) {
            return null;
        }

        if (this.puppeter != null) {
            return this.PerformChaoFengNode();
        }

        bool isOrder = false;
        PerformNode orderNode = this.PerformMobAI(out isOrder);
        if (isOrder) {
            if (orderNode != null) {
                return orderNode;
            }
            return null;
        }
        // These are per-axis distances to the player. Both being at most 1 means the slave is
        // already adjacent, including diagonally.
        int xDist = Mathf.Abs(player.tallyBook.curXpos - this.xPos);
        int yDist = Mathf.Abs(player.tallyBook.curYpos - this.yPos);
        if (xDist > 1 || yDist > 1) {
            // Example: player at (5,5) and slave at (8,6) give 3 + 1 = 4, so the slave moves to
            // element 1 of the path. A slave at (12,5) gives 7, so it falls through to the jump
            // beside the player.
            if (xDist + yDist <= 5) {
                List<XyNode> isAttactPath = player.tallyBook.GetToActorPath(this);
                if (isAttactPath != null) {
                    return this.PerformMoveTo(isAttactPath[1].x, isAttactPath[1].y);
                }
            }

            // Scans the 3x3 block around the player column by column, starting from (x-1, y-1).
            // The first cell GetWalkable accepts is used as the fixed destination of a
            // RandomPortalNode.
            for (int x = player.tallyBook.curXpos - 1; x <= player.tallyBook.curXpos + 1; x++) {
                for (int y = player.tallyBook.curYpos - 1; y <= player.tallyBook.curYpos + 1; y++) {
                    if (PlayerStage.Instance.GetWalkable(x, y, this)) {
                        RandomPortalNode randomNode = NodePool.GetNode<RandomPortalNode>();
                        randomNode.SetPortalActor(null, PlayerStage.Instance.slave);
                        randomNode.SetFixationPos(x, y);
                        return randomNode;
                    }
                }
            }
        }

        Actor enemy = null;
        // When isChenMo is set, the slave does not search for its own target, so enemy stays null
        // and the interception step runs.
        if (!this.isChenMo) {
            enemy = CombatUtils.GetAttackTarget(this, this.tallyBook.curXpos, this.tallyBook.curYpos, true, false);
        }
        if (enemy == null) {
            // Keeps enemies within range 1 of the player whose path to this slave has exactly two
            // nodes. The second node of that path must also be within one tile of the player on
            // both axes. The slave then moves onto that node of the shortest kept path.
            List<Actor> listEnemy = CombatUtils.GetAttackTargetsByRange(this, player.tallyBook.curXpos, player.tallyBook.curYpos, 1);
            List<KeyValuePair<Actor, List<XyNode>>> path = new List<KeyValuePair<Actor, List<XyNode>>>();
            for (int i = 0; i < listEnemy.Count; i++) {
                List<XyNode> enemyToSlaveList = listEnemy[i].tallyBook.GetToActorPath(this);
                if (enemyToSlaveList != null && enemyToSlaveList.Count > 1 && enemyToSlaveList.Count <= 2 && Mathf.Abs(enemyToSlaveList[1].x - player.xPos) <= 1 && Mathf.Abs(enemyToSlaveList[1].y - player.yPos) <= 1) {
                    path.Add(new KeyValuePair<Actor, List<XyNode>>(listEnemy[i], enemyToSlaveList));
                }
            }

            if (path.Count > 0) {
                path.Sort((a, b) => {
                    return a.Value.Count.CompareTo(b.Value.Count);
                });

                return this.PerformMoveTo(path[0].Value[1].x, path[0].Value[1].y);
            }
        }

        if (enemy != null) {
            _mob = enemy;
            return this.PerformAttackNode(enemy);
        }

        // Reached with a per-axis distance sum of 2, such as a diagonal neighbour (1,1). If
        // GetCoordinateDistance reports 1 and the player's tile is walkable for this slave, the
        // slave moves onto it.
        if (xDist + yDist == 2) {
            if (Utils.GetCoordinateDistance(player.xPos, this.xPos, player.yPos, this.yPos) == 1) {
                if (PlayerStage.Instance.GetWalkable(player.xPos, player.yPos, this)) {
                    return this.PerformMoveTo(player.xPos, player.yPos);
                }
            }
        }

        // Last resort: step to element 1 of the player's path to this slave. If no path exists,
        // null is returned.
        List<XyNode> allList = player.tallyBook.GetToActorPath(this);
        if (allList != null) {
            return this.PerformMoveTo(allList[1].x, allList[1].y);
        }

        return null;
    }

    /// <summary>
    /// Any positive immobility skips the turn entirely, with no node and no target.
    /// </summary>
    public PerformNode SlaveBehavior(out Actor _mob) {
        _mob = null;
        if (this.immobility > 0) {
            return null;
        }
        return this.OnSlaveBehavior(out _mob);
    }

    /// <summary>
    /// The death effect and base death handling run only when DestroyOneself returns true.
    /// </summary>
    public override void OnDeath() {
        if (this.DestroyOneself()) {
            this.DeadEffect();
            base.OnDeath();
        }
    }

    /// <summary>
    /// Every slave registers for the same SlaveAttribute events, so events carrying another
    /// SlaveInfo are ignored.
    /// </summary>
    private void OnSlaveAttrChange(EventArgs _e) {
        EventArgs<SlaveInfo, PropertyValueParam> eventArgs = _e as EventArgs<SlaveInfo, PropertyValueParam>;
        if (eventArgs == null) {
            return;
        }
        if (eventArgs.param1 != this.slaveInfo) {
            return;
        }
        switch (eventArgs.param2.propertyName) {
            case PropertyName.Level:
                this.ResetLevelValue();
                // The sound and particle effect play only on a positive level delta. A decrease
                // just refreshes the level label.
                if (eventArgs.param2.intdelta > 0) {
                    AudioSourceManager.Instance.PlaySound("levelup", false);
                    ParticleCtrl particle = ParticlePool.Instance.GetObject("Prefabs/Effect/Level");
                    Utils.SetLayer(particle.gameObject, LayerManager.defaultLayer);
                    particle.TurnOn = true;
                    Utils.SetTransParent(particle.gameObject, this.actorCanvas.fbxRoot.transform);
                    particle.SetObstacleLayer(this, CanvasWeight.Weight2);
                }
                break;

            case PropertyName.Hp:
            case PropertyName.MaxHp:
                this.ResetHpCurveValue();
                break;

            case PropertyName.Mp:
            case PropertyName.MaxMp:
                this.ResetMpCurveValue();
                break;
        }
    }

    private void ResetLevelValue() {
        if (this.mSlaveName == null) {
            return;
        }
        this.mSlaveName.UpdateLevel(this.slaveInfo.level);
    }

    /// <summary>
    /// The bar offset is the head transform's local position times slaveInfo.scale, matching the
    /// fbxRoot scale set in SetSlaveInfo. Without a canvas it uses (0,3,0). The ratios are float
    /// divisions, so hp 30 of 120 gives 0.25.
    /// </summary>
    private void ResetValue() {
        if (this.mSlaveName == null) {
            return;
        }
        if (this.actorCanvas != null) {
            this.mSlaveName.SetValue(this.actorCanvas.headTrasn.localPosition * this.slaveInfo.scale, this.hp / (float)this.maxHp, this.mp / (float)this.maxMp);
            return;
        }
        this.mSlaveName.SetValue(new Vector3(0f, 3f, 0f), this.hp / (float)this.maxHp, this.mp / (float)this.maxMp);
    }

    /// <summary>
    /// Uses the same offset rule as ResetValue but animates only the hp ratio. ResetMpCurveValue
    /// does the same for mp.
    /// </summary>
    private void ResetHpCurveValue() {
        if (this.mSlaveName == null) {
            return;
        }
        if (this.actorCanvas != null) {
            this.mSlaveName.PlayHp(this.actorCanvas.headTrasn.localPosition * this.slaveInfo.scale, this.hp / (float)this.maxHp);
            return;
        }
        this.mSlaveName.PlayHp(new Vector3(0f, 3f, 0f), this.hp / (float)this.maxHp);
    }

    private void ResetMpCurveValue() {
        if (this.mSlaveName == null) {
            return;
        }
        if (this.actorCanvas != null) {
            this.mSlaveName.PlayMp(this.actorCanvas.headTrasn.localPosition * this.slaveInfo.scale, this.mp / (float)this.maxMp);
            return;
        }
        this.mSlaveName.PlayMp(new Vector3(0f, 3f, 0f), this.mp / (float)this.maxMp);
    }

    public SlaveInfo GetSlaveInfo() {
        return this.slaveInfo;
    }

    /// <summary>
    /// Any buff added or removed redraws the head's buff display from the whole buffImpact list.
    /// </summary>
    protected override void OnAddBuff(BuffImpact _impact) {
        if (this.mSlaveName != null) {
            this.mSlaveName.UpdateBuff(this.buffImpact);
        }
    }

    protected override void OnRemoveBuff(BuffImpact _impact) {
        if (this.mSlaveName != null) {
            this.mSlaveName.UpdateBuff(this.buffImpact);
        }
    }

    /// <summary>
    /// An attack sound plays only when slaveInfo names one.
    /// </summary>
    public override void OnAttack() {
        base.OnAttack();
        if (!string.IsNullOrEmpty(slaveInfo.attackSound)) {
            AudioSourceManager.Instance.PlaySound(slaveInfo.attackSound, false);
        }
    }

    public override AttackType attackType {
        get {
            return slaveInfo.attackType;
        }
    }
    #endregion
}
