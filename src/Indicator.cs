/*
 * Removes the attached particle effect once the player steps onto its position. While enabled, the
 * component listens to the player's coordinateChange. On each move it compares the moved object's
 * xPos and yPos with the ParticleCtrl's and calls DestroyParticle on an exact match.
 */
using UnityEngine;

public class Indicator : MonoBehaviour
{
    private ParticleCtrl particleCtrl;

    private void Awake()
    {
        // The ParticleCtrl must be on the same game object, since CoordinateChange reads it
        // without a null check.
        particleCtrl = gameObject.GetComponent<ParticleCtrl>();
    }

    private void OnEnable()
    {
        if (PlayerStage.Instance != null)
        {
            Player player = PlayerStage.Instance.player;
            if (player != null)
            {
                player.coordinateChange += CoordinateChange;
            }
        }

    }

    private void OnDisable()
    {
        if (PlayerStage.Instance != null)
        {
            Player player = PlayerStage.Instance.player;
            if (player != null)
            {
                player.coordinateChange -= CoordinateChange;
            }
        }
    }

    private void CoordinateChange(SceneObj sceneObj, int lastX, int _lastY)
    {
        if (particleCtrl.xPos == sceneObj.xPos && particleCtrl.yPos == sceneObj.yPos)
        {
            particleCtrl.DestroyParticle();
        }
    }
}
