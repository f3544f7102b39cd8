/*
 * Exposes a portal tile's configured values and works out the tile from which it is entered. The
 * fixed values come from sceneObjData, and the writable pass flag is stored in
 * sceneObjDynamic.boolParam. GetPortalData fetches the portal's config entry by relevanceID.
 */
using UnityEngine;
using DraviLix;

public class Portal : TileAssembly {
    #region Character
    protected override void OnInit() {
        base.OnInit();
    }
    #endregion

    #region GetValue
    public string openArea {
        get {
            return this.sceneObjData.openArea;
        }
    }

    public bool isPass {
        get {
            return this.sceneObjData.isPass;
        }
    }

    public bool pass {
        get {
            return this.sceneObjDynamic.boolParam;
        }
        set {
            this.sceneObjDynamic.boolParam = value;
        }
    }
    #endregion

    #region Portal
    /// <summary>
    /// The outputs start as the portal's own tile. If the sprite has no definition, the caller gets
    /// that position back. Otherwise the result is the portal tile shifted by one step in the
    /// definition's entrance direction.
    /// </summary>
    public void GetDirenction(out int _xPos, out int _yPos) {
        _xPos = this.xPos;
        _yPos = this.yPos;
        tk2dTileMap map = PlayerStage.tileMapMng.tileMap;
        // The top 8 bits are cleared to get the sprite index. The same raw spriteId also carries
        // the tile flags, such as the FlipX flag tested below, which must not affect the index.
        int tmpId = this.spriteId & 0x00FFFFFF;
        tk2dSpriteDefinition tmpDefinition = map.SpriteCollectionInst.spriteDefinitions[tmpId];
        if (tmpDefinition != null) {
            bool isFlipX = tk2dRuntime.TileMap.BuilderUtil.IsRawTileFlagSet(spriteId, tk2dTileFlags.FlipX);
            int x, y;
            this.DirToCoordinate(tmpDefinition.entranceDirenction, out x, out y);
            // The first three lines swap x and y without a temporary variable, and the last two
            // negate both, so the offset (x, y) becomes (-y, -x). For example, Forward (0,1)
            // becomes (-1,0), and Right (1,0) becomes (0,-1).
            if (isFlipX) {
                x = x + y;
                y = x - y;
                x -= y;
                x = -x;
                y = -y;
            }
            _xPos = xPos + x;
            _yPos = yPos + y;
        }
    }

    /// <summary>
    /// Converts a direction to a unit tile offset. None, and any value not listed here, gives
    /// (0,0).
    /// </summary>
    private void DirToCoordinate(EntranceDirection _entranceDirection, out int x, out int y) {
        x = 0;
        y = 0;
        switch (_entranceDirection) {
            case EntranceDirection.None:
                x = 0;
                y = 0;
                break;

            case EntranceDirection.Forward:
                x = 0;
                y = 1;
                break;

            case EntranceDirection.Right:
                x = 1;
                y = 0;
                break;

            case EntranceDirection.Backward:
                x = 0;
                y = -1;
                break;

            case EntranceDirection.Left:
                x = -1;
                y = 0;
                break;
        }
    }
    #endregion

    public PortalData GetPortalData() {
        return LoaderManager.Instance.GetConfigData<PortalData>(this.sceneObjData.relevanceID);
    }
}
