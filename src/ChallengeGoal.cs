/*
 * Base for challenge goals: subclasses register events in Active and call goalComplete when the
 * goal is met. Registrations share one lazily created EventListener, and Disable removes them all.
 */
using System;

public class ChallengeGoal
{

    #region active and disable

    public Action goalComplete;
    public ChallengeLevelInfo challengeLevelInfo;
    private EventListener eventListener;

    /// <summary>
    /// Registers nothing in the base, so the listener may never be created; Disable checks for null
    /// for that reason.
    /// </summary>
    public virtual void Active() { }

    public virtual void Disable()
    {
        if(eventListener != null)
        {
            eventListener.UnRegisterAll();
        }
    }

    protected void RegisterEvent(GeneratorType _eventType, Action<EventArgs> _args)
    {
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

    #endregion
}
