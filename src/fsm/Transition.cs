/*
 * Links a source state to a target: TestEvent decides whether an event takes the transition and
 * OnTransition runs its handler. The base class accepts any event unless onTestEvent rejects it.
 */
namespace fsm
{
    public class Transition
    {
        public delegate bool TestEventHandler(Transition _trans, Event _event);

        public delegate void TransitionHandler(Transition _trans, Event _event);

        public State source;
        public State target;

        public TestEventHandler onTestEvent;
        public TransitionHandler onTransition;

        public Machine machine
        {
            // Null when no source is set.
            get { return source?.machine; }
        }

        public virtual bool TestEvent(Event _event)
        {
            return onTestEvent == null || onTestEvent(this, _event);
        }

        public virtual void OnTransition(Event _event)
        {
            onTransition?.Invoke(this, _event);
        }
    }

    public class EventTransition : Transition
    {
        public int eventID = -1;

        public EventTransition()
        {
        }

        public EventTransition(int _eventID)
        {
            eventID = _eventID;
        }

        public override bool TestEvent(Event _event)
        {
            // Matches by id alone, ignoring onTestEvent; the default -1 only matches events whose
            // id is -1.
            return _event.id == eventID;
        }
    }
}
