/*
 * Base flow for using an item on a tile next to the player. OnEnter shows the directions that
 * CanPlace accepts, zooms the camera in, masks the 3x3 tiles around the player and filters dungeon
 * events. OnExcute waits for the zoom to finish and for a mouse release, and cancels with Failure
 * on a UI hit or a refused tile. Otherwise it plays the subclass animation, calling PlaceItem on
 * the first animation callback and finishing with Success on the second. Subclasses supply
 * CanPlace, PlaceItem, GetAnimName and the weapon hooks.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class PaveItemNode : PerformNode
{
    /// <summary>
    /// Frame in which OnEnter ran. Input is ignored until a later frame.
    /// </summary>
    private int frameCount;
    /// <summary>
    /// Set by the zoom-in callback. OnExcute stays Running until then.
    /// </summary>
    private bool start;
    /// <summary>
    /// True once a tile was accepted and the animation started. Later ticks skip input and only
    /// return actionResult.
    /// </summary>
    private bool paveAnim;

    protected ItemInfo itemInfo;

    /// <summary>
    /// Static hooks shared by every PaveItemNode. actioneEnter fires when the zoom-in finishes.
    /// actioneAction receives false on a UI cancel and true when placement starts.
    /// </summary>
    public static Action actioneEnter;
    public static Action<bool> actioneAction;

    /// <summary>
    /// Call this before the node runs. PlaceItem in the subclasses reads itemInfo for the sprite,
    /// config id and MP cost.
    /// </summary>
    public void SetItemInfo(ItemInfo _itemInfo)
    {
        itemInfo = _itemInfo;

        paveAnim = false;
        start = false;
    }

    protected override void OnEnter()
    {
        Player player = PlayerStage.Instance.player;

        paveAnim = false;

        frameCount = Time.frameCount;

        //垫东西也是显示出蓝图
        Landmark.GenerateDirection(player.xPos, player.yPos, PlayerStage.tileMapMng.tileMap, CanPlace);

        start = false;

        //镜头拉近
        FollowCamera.Instance.CamerZoomIn(() =>
                                          {
                                              start = true;
                                              if (actioneEnter != null)
                                              {
                                                  actioneEnter();
                                              }
                                          });

        //显示特效
        Vector2[] touches = new Vector2[9];
        int index = 0;
        // x is the outer loop. For a player at (4,7), touches runs (3,6), (3,7), (3,8), (4,6) and
        // on to (5,8): nine cells, including the player's own tile.
        for (int x = player.xPos - 1; x <= player.xPos + 1; x++)
        {
            for (int y = player.yPos - 1; y <= player.yPos + 1; y++)
            {
                touches[index] = new Vector2(x, y);
                index++;
            }
        }
        PlayerStage.Instance.ShowTileMask(touches);

        DungeonStage dungeon = Stage.GetStage<DungeonStage>();
        if (dungeon != null)
        {
            dungeon.SetFilterEvent(true);  
        }
    }

    protected virtual string GetAnimName()
    {
        return "";
    }

    protected override ActionResult OnExcute()
    {
        if (!start)
        {
            return ActionResult.Running;
        }

        Player player = PlayerStage.Instance.player;

        if (!paveAnim)
        {
            // Skips the frame OnEnter ran in, so a mouse release from that same frame is not taken
            // as the tile choice.
            if (Time.frameCount <= frameCount)
            {
                return this.actionResult;
            }

            if (Input.GetMouseButtonUp(0))
            {
                // A release over UI cancels the action. The direction guide, zoom and mask are
                // undone, listeners hear false, dungeon events are unfiltered and the node fails.
                if (UIManager.RaycastUI(Input.mousePosition))
                {
                    Landmark.Hide();

                    //镜头拉远
                    FollowCamera.Instance.CamerZoomOut();

                    //影藏特效
                    PlayerStage.Instance.HideTileMask();

                    if (actioneAction != null)
                    {
                        actioneAction(false);
                    }

                    DungeonStage dungeon = Stage.GetStage<DungeonStage>();
                    if (dungeon != null)
                    {
                        dungeon.SetFilterEvent(false);  
                    }


                    return ActionResult.Failure;
                }

                //放垫子
                RaycastHit hit;
                Ray ray = FollowCamera.Instance.followCamera.ScreenPointToRay(Input.mousePosition);
                // Only hits on the background layer within 2000 units count. A release that hits
                // nothing leaves the node waiting for another click.
                if (Physics.Raycast(ray, out hit, 2000f, LayerManager.backgroundLayerMask))
                {
                    Landmark.Hide();
                    int posX;
                    int posY;
                    PlayerStage.Instance.GetTileCoordinate(hit.point, out posX, out posY);

                    // A tile refused by CanPlace also fails the node, after the zoom, mask and
                    // event filter are undone.
                    if (!CanPlace(posX, posY))
                    {
                        //镜头拉远
                        FollowCamera.Instance.CamerZoomOut();

                        //影藏特效
                        PlayerStage.Instance.HideTileMask();

                        player.actorCanvas.SetObstacleLayer(player.xPos, player.yPos, CanvasWeight.Weight1);

                        DungeonStage dungeon = Stage.GetStage<DungeonStage>();
                        if (dungeon != null)
                        {
                            dungeon.SetFilterEvent(false);  
                        }

                        return ActionResult.Failure;
                    }

                    paveAnim = true;

                    //此行为无法取消(假写)
                    Vector3 worldPosition = Utils.CoordinationToPoint(posX, posY);
                    player.FaceToObj(worldPosition);

                    HideWeapon();
                    // The first callback places the item. The second restores the weapon, camera
                    // and event filter and sets Success, which the next tick returns.
                    player.PlayAnimation(player.moveDir, GetAnimName(), Actor.animationSpeed, () =>
                    {
                        PlaceItem(posX, posY);
                    }, () =>
                    {
                        ShowWeapon();
                        player.PlayAnimation(player.moveDir, "stand");
                        this.actionResult = ActionResult.Success;

                        //镜头拉远
                        FollowCamera.Instance.CamerZoomOut();

                        //影藏特效
                        PlayerStage.Instance.HideTileMask();
                        player.actorCanvas.SetObstacleLayer(player.xPos, player.yPos, CanvasWeight.Weight1);
                        DungeonStage dungeon = Stage.GetStage<DungeonStage>();
                        if (dungeon != null)
                        {
                            dungeon.SetFilterEvent(false);  
                        }
                    });

                    if (actioneAction != null)
                    {
                        actioneAction(true);
                    }
                }
            }
        }

        // Returns the current actionResult, which the completion callback above sets to Success.
        return this.actionResult;
    }

    /// <summary>
    /// The default accepts every tile, and subclasses narrow it. The same method is passed to
    /// Landmark.GenerateDirection to mark the choices.
    /// </summary>
    protected virtual bool CanPlace(int _x, int _y)
    {
        return true;
    }

    protected virtual void PlaceItem(int _x, int _y)
    {
        
    }

    /// <summary>
    /// Also shows the player's weapon, so it is visible after a reset even if the animation never
    /// finished.
    /// </summary>
    public override void ResetData()
    {
        base.ResetData();
        
        frameCount = 0;
        start = false;
        paveAnim = false;
        itemInfo = null;

        Player player = PlayerStage.Instance.player;
        if (player != null)
        {
            player.ShowWeapon();
        }
    }

    protected virtual void ShowWeapon()
    {
        Player player = PlayerStage.Instance.player;
        if (player != null)
        {
            player.ShowWeapon();
        }
    }

    protected virtual void HideWeapon()
    {
        Player player = PlayerStage.Instance.player;
        if (player != null)
        {
            player.HideWeapon();
        }
    }
}
