/*
 * Shows a lightning bolt between two Electricity objects for half a second. OnEnter takes a bolt
 * from the pool, parents it to the tile map, sets its two ends and plays a sound. OnExcute counts
 * the timer down, and OnExit hands the bolt back to the pool.
 */
using UnityEngine;

public class BoltPathNode : PerformNode
{
    private Electricity start;
    private Electricity end;
    private float time;
    private LightningBolt lightningbolt;

    public void SetBolt(Electricity _start, Electricity _end)
    {
        start = _start;
        end = _end;
    }

    protected override void OnEnter()
    {
        base.OnEnter();

        tk2dTileMap tileMap = PlayerStage.tileMapMng.tileMap;
        lightningbolt = LightningBoltPool.Instance.GetObject("Prefabs/LightningBolt/LightningBolt");
        // Parenting to the tile map and zeroing the position keeps the bolt in map space. Its ends
        // come from the two sendPoints.
        lightningbolt.transform.parent = tileMap.transform;
        lightningbolt.transform.position = Vector3.zero;
        lightningbolt.Source = start.sendPoint;
        lightningbolt.Destination = end.sendPoint;
        lightningbolt.SetHighLayer(CanvasWeight.Weight1);
        time = 0.5f;

        AudioSourceManager.Instance.PlaySound("diandamge",false);
    }

    protected override void OnExit()
    {
        PoolCtrl.Revert(lightningbolt);
    }

    protected override ActionResult OnExcute()
    {
        // At 60 frames per second, the 0.5 timer lasts about 30 frames before the node returns
        // Success.
        time -= Time.deltaTime;
        if (time <= 0f)
        {
            return ActionResult.Success;
        }
        return ActionResult.Running;
    }

    public override void ResetData()
    {
        base.ResetData();

        start = null;
        end = null;
        time = 0f;
        lightningbolt = null;
    }




}
