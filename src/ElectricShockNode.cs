/*
 * Plays a 0.3 second shock on an actor. OnEnter shows the dianta_hit effect and hides the actor's
 * model. Once the timer runs out, OnExcute shows the model again, forces the stand animation and
 * removes the effect.
 */
using UnityEngine;

public class ElectricShockNode : PerformNode
{
    private Actor actor;
    private float time;
    ParticleCtrl dianta_hit;
    public void SetActor(Actor _actor)
    {
        actor = _actor;
    }

    protected override void OnEnter()
    {
        time = 0.3f;

        dianta_hit = actor.ShowEffect(ActorPlace.bottom, "dianta_hit", AttachPlace.fbxRoot);
        // actorCanvas can be null. The model is only hidden and restored when the canvas exists.
        if (actor.actorCanvas != null)
        {
            actor.actorCanvas.actorFBX.gameObject.SetActive(false);
        }
    }

    protected override ActionResult OnExcute()
    {
        time -= Time.deltaTime;
        if (time <= 0f)
        {
            if (actor.actorCanvas != null)
            {
                actor.actorCanvas.actorFBX.gameObject.SetActive(true);
            }
            actor.ForcePlayAnimation("stand");
            // ShowEffect may return null, so HideEffect is only called with a real effect.
            if(dianta_hit!=null)
                actor.HideEffect(dianta_hit);
            return ActionResult.Success;
        }

        return ActionResult.Running;
    }

    public override void ResetData()
    {
        base.ResetData();

        actor = null;
        time = 0f;
    }
}
