/// <summary>
/// A flamethrower tile that keeps its counters and flags in the slots of sceneObjDynamic and reads
/// its flame type from sceneObjData.relevanceID. Each OnTurn raises curRound and redraws layer 1 of
/// the tile map. When curRound reaches maxRound, it also spawns a ground-fire effect and sound at
/// the tile and wraps curRound back to 0.
/// </summary>
public class Flamethrower : TileAssembly
{
    /// <summary>
    /// This is static, so changing it affects every flamethrower.
    /// </summary>
    public static int maxRound = 4;

    protected override void OnInit()
    {
        RefreshFlamethrower();
    }

    /// <summary>
    /// The setter stores the value without clamping; only RefreshFlamethrower wraps it back to 0.
    /// </summary>
    public int curRound
    {
        get
        {
            return (int)sceneObjDynamic.intParam;
        }
        set
        {
            sceneObjDynamic.intParam = (ProtectInt)value;
        }
    }

    public int specID
    {
        get
        {
            return (int)sceneObjDynamic.intParam2;
        }
        set
        {
            sceneObjDynamic.intParam2 = (ProtectInt)value;
        }
    }

    public FlameType flameType
    {
        get
        {
            return (FlameType)sceneObjData.relevanceID;
        }
    }

    public int damage
    {
        get
        {
            return (int)sceneObjDynamic.intParam4;
        }
        set
        {
            sceneObjDynamic.intParam4 = (ProtectInt)value;
        }
    }

    public int count
    {
        get
        {
            return (int)sceneObjDynamic.intParam3;
        }
        set
        {
            sceneObjDynamic.intParam3 = (ProtectInt)value;
        }
    }

    public bool hasActivate
    {
        get
        {
            return this.sceneObjDynamic.boolParam;
        }
        set
        {
            this.sceneObjDynamic.boolParam = value;
        }
    }

    /// <summary>
    /// True at 0, which is both the starting value and the value after a wrap.
    /// </summary>
    public bool hasFinish
    {
        get
        {
            return curRound <= 0;
        }
    }

    public void OnTurn()
    {
        curRound++;
        RefreshFlamethrower();
    }

    protected void RefreshFlamethrower()
    {
        // Rounds 1 to maxRound-1 show the fire-dissolve sprite, and other values show the plain
        // replacement. For example, starting from 0, turns give 1, 2 and 3 with fire showing. Then
        // 4 shows the plain sprite, fires the effect and resets to 0.
        if (curRound > 0 && curRound < maxRound)
        {
            var replace = GetReplaceSprite(TileBehaviorType.FireDissolve);
            if (replace != null)
            {
                int tileX, tileY;
                Utils.CoordinationToTileXY(xPos, yPos, out tileX, out tileY);
                PlayerStage.tileMapMng.tileMap.SetTile(tileX, tileY, 1, replace.spriteId);
            }
        }
        else
        {
            var replace = this.GetReplaceSprite(TileBehaviorType.Replace);
            if (replace != null)
            {
                int tileX, tileY;
                Utils.CoordinationToTileXY(xPos, yPos, out tileX, out tileY);
                PlayerStage.tileMapMng.tileMap.SetTile(tileX, tileY, 1, replace.spriteId);
            }
            // This only matches exactly maxRound, so a value pushed past it through the setter
            // never wraps here.
            if (curRound == maxRound)
            {
                ShowEffectByPath("Prefabs/Effect/groundFire");
                AudioSourceManager.Instance.PlaySound("fireshow");
                curRound = 0;
            }
        }
    }

    public ParticleCtrl ShowEffectByPath(string _path)
    {
        ParticleCtrl ctrl = ParticlePool.Instance.GetObject(_path);
        if (ctrl != null)
        {
            // The effect is detached and placed at the tile's world position, layered with
            // Weight1. A null is returned if the pool gives nothing.
            ctrl.transform.parent = null;
            ctrl.transform.position = position;
            ctrl.SetObstacleLayer(xPos, yPos, CanvasWeight.Weight1);
            ctrl.TurnOn = true;
            return ctrl;
        }
        return null;
    }
}
