/*
 * Tracks a placed bomb that counts rounds toward detonation. The round count is kept in
 * sceneObjDynamic.intParam, so it survives reinitialisation. Fuse length and damage come from the
 * BagItemData config that sceneObjData.relevanceID names, and a pooled BombNotice head shows the
 * rounds left. BombExplod plays the blast and removes the bomb, and Destroy returns the notice and
 * hides the warning.
 */
using UnityEngine;
using tk2dRuntime.TileMap;

public class Bomb : TileAssembly
{
    private BagItemData bagItemData;

    private BombNotice bombNotice;

    private int mCurRound;
    /// <summary>
    /// Setting the round also writes it to intParam and refreshes the notice with protectRound
    /// minus the round: protectRound 3 and round 1 shows 2. The null checks let the setter run
    /// before OnInit has built the notice.
    /// </summary>
    public int curRound
    {
        get
        {
            return mCurRound;
        }
        set
        {
            mCurRound = value;
            sceneObjDynamic.intParam = (ProtectInt)value;
            if (bombNotice != null && bagItemData != null)
            {
                bombNotice.SetRound((int)(bagItemData.protectRound - curRound));
            }
        }
    }

    /// <summary>
    /// True only when the round equals protectRound exactly. It reads bagItemData without a check,
    /// so OnInit must have run first.
    /// </summary>
    public bool canBomb
    {
        get
        {
            return (ProtectInt)curRound == bagItemData.protectRound;
        }
    }

    public int damage
    {
        get
        {
            return (int)bagItemData.protectDamage;
        }
    }

    protected override void OnInit()
    {
        base.OnInit();

        mCurRound = (int)sceneObjDynamic.intParam;
        // The config must be loaded before GetBombNotice, which reads protectRound from it.
        bagItemData = LoaderManager.Instance.GetConfigData<BagItemData>(sceneObjData.relevanceID);
        // The warning is keyed by this object's hash code string, and that same key hides it again
        // in Destroy and BombExplod.
        EarlyWarning.ShowWarningRange(GetHashCode().ToString(), xPos, yPos, 1);
        GetBombNotice();
    }

    public override void Destroy()
    {
        base.Destroy();
        PoolCtrl.Revert(bombNotice);
        bombNotice = null;
        EarlyWarning.HideWarning(GetHashCode().ToString());
    }

    public void BombExplod()
    {
        ParticleCtrl particle = ParticlePool.Instance.GetObject("Prefabs/Effect/zhadan");
        tk2dTileMap tilemap = PlayerStage.tileMapMng.tileMap;
        Utils.SetTransParent(particle.gameObject, tilemap.transform);
        particle.SetObstacleLayer(xPos, yPos, CanvasWeight.Weight1);
        particle.transform.position = position;
        particle.TurnOn = true;
        this.DestroyOneself();
        EarlyWarning.HideWarning(GetHashCode().ToString());
        AudioSourceManager.Instance.PlaySound("zhadan", false);
    }

    private BombNotice GetBombNotice()
    {
        if (bombNotice == null)
        {
            bombNotice = UIHeadPool.Instance.GetUIHead<BombNotice>("Prefabs/UIHead/BombNotice");
            Utils.SetTransParent(bombNotice.gameObject, canvas.transform);
            bombNotice.SetObstacleLayer(xPos, yPos, CanvasWeight.Weight2);
            bombNotice.SetRound((int)(bagItemData.protectRound - curRound));
            bombNotice.SetValue(position);
        }
        return bombNotice;
    }
}
