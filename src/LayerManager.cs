/*
 * Resolves named Unity layers to indices once, when the class is first used, and derives
 * single-bit masks from some of them for layer filtering.
 */
using UnityEngine;


public class LayerManager
{
    public static int defaultLayer = LayerMask.NameToLayer("Default");
    public static int uiLayer = LayerMask.NameToLayer("NGUI");
    public static int uiEffectLayer = LayerMask.NameToLayer("UIEffect");
    public static int backgroundLayer = LayerMask.NameToLayer("Background");
    public static int obstacleLayer = LayerMask.NameToLayer("Obstacle");
    public static int surfaceLayer = LayerMask.NameToLayer("Surface");
    public static int turretDirectionLayer = LayerMask.NameToLayer("TurretDirectionButton");
    public static int minLayer = LayerMask.NameToLayer("Map");
    public static int minMaskLayer = LayerMask.NameToLayer("MapMask");
    public static int minBlueMaskLayer = LayerMask.NameToLayer("BlueMask");
    public static int previewLayer = LayerMask.NameToLayer("Preview");

    public static int playerLayer = LayerMask.NameToLayer("Player");




    /// <summary>
    /// Must stay below the layer fields: static initializers run in textual order, so these would
    /// read 0 if moved above them. Each mask has only its layer's bit set, e.g. layer 8 gives 256.
    /// </summary>
    public static int uiLayerMask = 1 << uiLayer;
    public static int uiEffectLayerMask = 1 << uiEffectLayer;
    public static int backgroundLayerMask = 1 << backgroundLayer;
    public static int obstacleLayerMask = 1 << obstacleLayer;
    public static int surfaceLayerMask = 1 << surfaceLayer;
    public static int turretDirectionLayerMask = 1 << turretDirectionLayer;

    /// <summary>
    /// Matches objects on either the obstacle or the surface layer.
    /// </summary>
    public static int InteractionMask()
    {
        return LayerManager.obstacleLayerMask | LayerManager.surfaceLayerMask;
    }
}
