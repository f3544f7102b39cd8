/*
 * A state that, on entry, sends FINISHED to its machine to signal completion.
 */
using UnityEngine;
using fsm;

namespace fsm
{
    public class FinalState : State
    {
        public FinalState(string _name, State _parent = null) : base(_name,_parent)
        {
            onEnter += OnFinished;
        }

        private void OnFinished(State _from, State _to, Event _event)
        {
            // Skipped when no machine is set.
            machine?.Send(Event.FINISHED);
        }
    }
}
