/*
 * Base for challenge conditions that watch game events and report failure. Subclasses call
 * base.Active, which makes the player's death a failure, then register their own handlers; all
 * registrations share one EventListener. FailNotif removes every handler and then calls the
 * failNotif callback, so each activation fails at most once. GetResult returns true in the base,
 * meaning failure comes only through events.
 */
using System;

public class ChallengeCondition
{

    #region active and disable
    /// <summary>
    /// Assigned by the owner before Active, because subclass Active methods read its curParam and
    /// challengeParam.
    /// </summary>
    public ChallengeLevelInfo challengeLevelInfo;
    private EventListener eventListener;

    public virtual void Active()
    {
        RegisterEvent(GeneratorType.ActorDeath, OnPlayerDeath);
    }

    public virtual void Disable()
    {
        // Assumes at least one event was registered, which base.Active ensures.
        eventListener.UnRegisterAll();
    }

    public virtual bool GetResult()
    {
        return true;
    }

    protected void RegisterEvent(GeneratorType _eventType, Action<EventArgs> _args)
    {
        // The listener is created lazily on the first registration, and every later one adds to
        // the same listener.
        if (eventListener == null)
        {
            eventListener = new EventListener();
            eventListener.RegisterEvent(_eventType, _args);
        }
        else
        {
            eventListener.RegisterEvent(_eventType, _args);
        }
    }

    void OnPlayerDeath(EventArgs _e)
    {
        // Events with other argument types are ignored; only a Player actor's death fails the
        // condition.
        EventArgs<Actor> _args = _e as EventArgs<Actor>;
        if (_args == null)
            return;

        if (_args.param1.sceneObjType == SceneObjType.Player)
        {
            FailNotif();
        }
    }

    protected void FailNotif()
    {
        if (eventListener != null)
        {
            // Handlers are removed before the callback runs, so further events cannot report
            // failure again.
            eventListener.UnRegisterAll();
        }

        if (failNotif != null)
            failNotif();
    }

    public Action failNotif;
    #endregion

}
