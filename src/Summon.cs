/*
 * A floor tile that spawns a random mob from its summonDatas and remembers it in sumActor. While
 * that mob is tracked, layer 2 of the tile is tinted white; otherwise it is dark grey (0.2). The
 * link is cleared when the tracked actor leaves the tile or dies, detected through the
 * coordinate-change and ActorDeath events subscribed in OnInit. curRound is a static shared by all
 * instances and starts at 1.
 */
using System;
using UnityEngine;
using DraviLix;

public class Summon : TileAssembly {
    #region Member
    public static int curRound = 1;
    private Actor sumActor;
    #endregion

    #region Character
    protected override void OnInit() {
        base.OnInit();
        // The layer 3 lookup is deferred by one frame through the timer. The initial tint reflects
        // whatever Actor occupies the tile at that point, not at init.
        TimerManager.StartFramer(1, TimeMode.Once, () => {
            var obj = PlayerStage.Instance.GetSceneObj(xPos, yPos, 3);
            sumActor = obj as Actor;
            if (sumActor != null) {
                int _xPos, _yPos;
                Utils.CoordinationToTileXY(xPos, yPos, out _xPos, out _yPos);
                PlayerStage.tileMapMng.tileMap.SetTileColor(_xPos, _yPos, 2, Color.white);
            } else {
                int _xPos, _yPos;
                Utils.CoordinationToTileXY(xPos, yPos, out _xPos, out _yPos);
                PlayerStage.tileMapMng.tileMap.SetTileColor(_xPos, _yPos, 2, new Color(0.2f, 0.2f, 0.2f));
            }
        });

        TileMapManager.sceneObjCoordinateChange += this.PlayerCoordinateChange;
        this.RegisterEvent(GeneratorType.ActorDeath, this.OnActorDeath);
    }

    public override void Destroy() {
        base.Destroy();
        this.sumActor = null;
        TileMapManager.sceneObjCoordinateChange -= this.PlayerCoordinateChange;
    }

    private void PlayerCoordinateChange(SceneObj _sceneobj, int _lastX, int _lastY) {
        if (this.sumActor == _sceneobj) {
            // Only a move to a different tile breaks the link. A notification that leaves the
            // actor on this tile keeps it tracked.
            if (_sceneobj.xPos != this.xPos || _sceneobj.yPos != this.yPos) {
                int xPos, yPos;
                Utils.CoordinationToTileXY(this.xPos, this.yPos, out xPos, out yPos);
                PlayerStage.tileMapMng.tileMap.SetTileColor(xPos, yPos, 2, new Color(0.2f, 0.2f, 0.2f));
                this.sumActor = null;
            }
        }
    }
    #endregion
    #region Summon
    /// <summary>
    /// Does nothing while a mob is still tracked or the list is empty. Range(0, Count) excludes
    /// Count, so with 3 entries the index is 0, 1 or 2.
    /// </summary>
    public void SummonMob() {
        if (this.sumActor == null && this.sceneObjData.summonDatas.Count > 0) {
            SummonData summonData = this.sceneObjData.summonDatas[UnityEngine.Random.Range(0, this.sceneObjData.summonDatas.Count)];
            PlayerStage.Instance.CreateMob(this.xPos, this.yPos, summonData.spriteName, summonData.mobInfoId);
            int tileX, tileY;
            Utils.CoordinationToTileXY(this.xPos, this.yPos, out tileX, out tileY);
            PlayerStage.tileMapMng.tileMap.SetTileColor(tileX, tileY, 2, Color.white);
            // The new mob is read back from layer 3 of this tile to become the tracked actor.
            this.sumActor = PlayerStage.Instance.GetSceneObj(this.xPos, this.yPos, 3) as Actor;
            this.sumActor.ShowEffect(ActorPlace.bottom, "tanxian", AttachPlace.fbxRoot);
        }
    }

    /// <summary>
    /// Death events for actors other than the tracked one are ignored.
    /// </summary>
    private void OnActorDeath(EventArgs _e) {
        EventArgs<Actor> eventArgs = _e as EventArgs<Actor>;
        if (eventArgs.param1 == this.sumActor) {
            int xPos, yPos;
            Utils.CoordinationToTileXY(this.xPos, this.yPos, out xPos, out yPos);
            PlayerStage.tileMapMng.tileMap.SetTileColor(xPos, yPos, 2, new Color(0.2f, 0.2f, 0.2f));
            this.sumActor = null;
        }
    }
    #endregion
}
