/*
 * Represents a pickup tile that carries one or more buff IDs, with its used state kept in
 * sceneObjDynamic.boolParam. While unused, it shows the effect named by the sprite definition's
 * effectPath, parented to the canvas at its put point. UseBuff sets the flag and returns that
 * effect to its pool.
 */
using tk2dRuntime.TileMap;
using UnityEngine;

public class Buff : TileAssembly
{
    private ParticleCtrl particleCtrl;

    private SpriteCanvas spriteCanvas;

    protected override void OnInit()
    {
        base.OnInit();

        spriteCanvas = canvas as SpriteCanvas;

        // A used buff only loses its collider and gets no effect, so particleCtrl stays null.
        if (sceneObjDynamic != null && sceneObjDynamic.boolParam)
        {
            UnityEngine.Object.Destroy(canvas.GetComponent<Collider>());
            return;
        }

        particleCtrl = ParticlePool.Instance.GetObject(spriteDef.effectPath);
        particleCtrl.TurnOn = true;
        particleCtrl.SetObstacleLayer(xPos, yPos, CanvasWeight.Weight2);
        Utils.SetTransParent(particleCtrl.gameObject, canvas.transform);

        // The effect sits at the canvas's put point, in the canvas's local space.
        particleCtrl.transform.localPosition = spriteCanvas.GetPutPoint();
    }

    public override void Destroy()
    {
        base.Destroy();
        // Skipped once UseBuff has returned the particle to the pool.
        if (particleCtrl != null)
        {
            PoolCtrl.Revert(particleCtrl);
            particleCtrl = null;
        }
    }

    public int[] buffId
    {
        get
        {
            return sceneObjData.relevanceIDs;
        }
    }

    public bool use
    {
        get
        {
            return sceneObjDynamic.boolParam;
        }
    }

    public void UseBuff()
    {
        sceneObjDynamic.boolParam = true;
        PoolCtrl.Revert(particleCtrl);
        particleCtrl = null;
    }
}
