/*
 * A door tile that plays an opening animation and then removes itself. OpenDoor saves the open
 * state in sceneObjDynamic.boolParam and suspends the stage. It pans the camera to the door when
 * FollowCamera allows it, then plays the animation, sound, particles and camera shake. When the
 * animation completes, the door destroys itself and the stage resumes, first panning back to the
 * player if the camera had moved. A door already saved as open destroys itself two frames after
 * initialisation.
 */
using UnityEngine;

public class Door : TileAssembly
{
    bool canMoveTo;

    protected override void OnInit()
    {
        SpriteAnimCanvas sprite = canvas as SpriteAnimCanvas;
        if (sprite != null)
        {
            sprite.AnimationCompleted = OnAnimationComplete;
            // Starts on frame 0. The completion callback set above drives the rest of the opening
            // sequence.
            sprite.PlayToFrame(0);
        }
        // Deferred by two frames. The null check skips doors without dynamic state.
        TimerManager.StartFramer(2, TimeMode.Once,
            () =>
            {
                if (sceneObjDynamic != null)
                {
                    if (sceneObjDynamic.boolParam)
                    {
                        DestroyOneself();
                    }
                }
            }
        );
    }

    protected void OnAnimationComplete(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
    {
        DestroyOneself();
        // canMoveTo records whether the camera panned to the door, and only then does it pan back
        // to the player before resuming.
        if (canMoveTo)
        {
            FollowCamera.Instance.FromToTarget(PlayerStage.Instance.player.canvas.transform, () =>
            {
                PlayerStage.Instance.Interrupt(false);
                PlayerStage.Instance.StopThingNode(false);
            });
        }
        else
        {
            PlayerStage.Instance.Interrupt(false);
            PlayerStage.Instance.StopThingNode(false);
        }
    }

    public void OpenDoor()
    {
        sceneObjDynamic.boolParam = true;
        // The stage is stopped and interrupted before the camera pans. It is released again only
        // in OnAnimationComplete.
        PlayerStage.Instance.StopThingNode(true);
        PlayerStage.Instance.Interrupt(true);
        canMoveTo = FollowCamera.Instance.FromToTarget(this.canvas.transform, () =>
        {
            Open();
            iTween.ShakePosition(FollowCamera.Instance.gameObject, new Vector3(0.2f, 0.2f), 0.5f);
        });
        // When FromToTarget returns false, the opening runs here at once.
        if (!canMoveTo)
        {
            Open();
            iTween.ShakePosition(FollowCamera.Instance.gameObject, new Vector3(0.2f, 0.2f), 0.5f);
        }
    }

    void Open()
    {
        SpriteAnimCanvas sprite = canvas as SpriteAnimCanvas;
        if (sprite != null)
        {
            sprite.Play();
        }
        AudioSourceManager.Instance.PlaySound("doorOpen");
        ParticleCtrl objectPartcles = ParticlePool.Instance.GetObject("Prefabs/Effect/DoorEffect");
        objectPartcles.TurnOn = true;
        // The effect is detached and placed at the door's world position, so it is not tied to the
        // door's canvas, which is removed when the animation ends.
        objectPartcles.transform.parent = null;
        objectPartcles.transform.position = position;
        objectPartcles.SetObstacleLayer(xPos, yPos, CanvasWeight.Weight2);
    }
}
