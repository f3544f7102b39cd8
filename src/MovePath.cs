/*
 * Keeps a single MovePath object that holds pooled path sprites keyed by grid point. When the
 * player's coordinates change, the sprite at the player's new cell goes back to the pool.
 * HideMovePath returns all of them, and RenderOrder applies one order to every sprite. Start
 * subscribes only if the stage and the player already exist at that time.
 */
using UnityEngine;
using System.Collections.Generic;

public class MovePath : CanvasBase
{
    private static MovePath instance;
    private Dictionary<int, SpriteCanvas> curSprite = new Dictionary<int, SpriteCanvas>();
    private int orders;
    protected void Start()
    {
        if(PlayerStage.Instance != null)
        {
            if(PlayerStage.Instance.player != null)
            {
                PlayerStage.Instance.player.coordinateChange += CoordinateChange;
            }
        }
    }

	public override void RenderOrder (int _order)
	{
		foreach (KeyValuePair<int, SpriteCanvas> pair in curSprite)
        {
			pair.Value.RenderOrder(_order);
		}
	}

    /// <summary>
    /// Lazily creates the shared instance on a new GameObject with layer weight Weight3. Later
    /// calls return that same instance.
    /// </summary>
    static MovePath CreateMovePath()
    {
        if (instance == null)
        {
            instance = new GameObject("MovePath").AddComponent<MovePath>();
            instance.SetLowLayer(CanvasWeight.Weight3);
            return instance;
        }
        else
            return instance;
    }

    void CoordinateChange(SceneObj _sceneObj, int _lastX, int _lastY)
    {
        // The key comes from the object's current xPos and yPos, so the sprite on the cell just
        // entered is the one removed.
        int key = DraviLix.GridMap.GetPoint(_sceneObj.xPos, _sceneObj.yPos);
        if (curSprite.ContainsKey(key))
        {
            PoolCtrl.Revert(curSprite[key]);
            curSprite.Remove(key);
        }
    }

    /// <summary>
    /// Static. It does nothing if no instance exists; otherwise it returns every sprite to the pool
    /// and empties the map.
    /// </summary>
    public static void HideMovePath()
    {
        if (instance != null)
        {
            foreach (KeyValuePair<int, SpriteCanvas> pair in instance.curSprite)
            {
                PoolCtrl.Revert(pair.Value);
            }
            instance.curSprite.Clear();
        }
    }

    public MovePath()
    {
    }
}
