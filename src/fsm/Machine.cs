/*
 * Runs a hierarchical state machine that is its own root: Start, Stop, Pause and Update change
 * mMode, and the events it handles pass through the mEvents queue. The mBusy flag is set around
 * each entry, exit, action and transition, so an event sent from inside one is only queued, and
 * the loop already running, or the ProcessEvents call after it, handles it. Events deferred to
 * mNextEvents join the queue at the next running Update.
 */
using System.Collections.Generic;

namespace fsm
{
    /// <summary>
    /// 状态机：根状态。Start 进入初始状态链，Update 处理延后的事件后执行激活状态的 onAction。
    /// Send handles an event at once, except while a transition or an action is running: then it
    /// waits until that one is done. Send(id, false) waits for the next Update.
    /// </summary>
    public class Machine : State
    {
        public enum MachineState
        {
            Stopped,
            Running,
            Paused,
        }

        protected MachineState mMode = MachineState.Stopped;
        protected Queue<Event> mEvents = new Queue<Event>();
        protected List<Event> mNextEvents = new List<Event>();
        protected bool mBusy;

        public MachineState mode { get { return mMode; } }

        public Machine() : base("machine", null)
        {
            // The root is its own machine, set on the inherited mMachine field.
            mMachine = this;
        }

        public void Start()
        {
            // Resuming from Paused re-enters no state; only a stopped machine enters its initial
            // chain.
            if (mMode == MachineState.Paused)
            {
                mMode = MachineState.Running;
                return;
            }
            if (mMode == MachineState.Running)
                return;
            mMode = MachineState.Running;
            mBusy = true;
            try
            {
                EnterSelf(null, this, null);
                EnterInit(null, this, null);
            }
            finally
            {
                mBusy = false;
            }
            // Events sent during entry were only queued, so they are handled here.
            ProcessEvents();
        }

        public void Stop()
        {
            if (mMode == MachineState.Stopped)
                return;
            mBusy = true;
            try
            {
                Exit(this, null, null);
            }
            finally
            {
                // These steps are in finally, so the machine counts as stopped and both queues are
                // emptied even if an Exit handler throws; events sent while exiting are dropped.
                mBusy = false;
                mMode = MachineState.Stopped;
                mEvents.Clear();
                mNextEvents.Clear();
            }
        }

        public void Restart()
        {
            // Stop sets Stopped, so Start enters afresh even when the machine was paused.
            Stop();
            Start();
        }

        public void Pause()
        {
            if (mMode == MachineState.Running)
                mMode = MachineState.Paused;
        }

        public void Update()
        {
            if (mMode != MachineState.Running)
                return;
            // Deferred events go first, in the order sent, so the action below runs in the state
            // they lead to.
            if (mNextEvents.Count > 0)
            {
                for (int i = 0; i < mNextEvents.Count; i++)
                    mEvents.Enqueue(mNextEvents[i]);
                mNextEvents.Clear();
                ProcessEvents();
            }
            mBusy = true;
            try
            {
                Action();
            }
            finally
            {
                mBusy = false;
            }
            ProcessEvents();
        }

        public void Send(int _eventID, bool _immediately = true)
        {
            Send(new Event(_eventID), _immediately);
        }

        /// <summary>
        /// A stopped machine drops the event; a paused one keeps it for the first Update after Start.
        /// </summary>
        public void Send(Event _event, bool _immediately = true)
        {
            if (mMode == MachineState.Stopped)
                return;
            if (!_immediately || mMode == MachineState.Paused)
            {
                mNextEvents.Add(_event);
                return;
            }
            mEvents.Enqueue(_event);
            if (!mBusy)
                ProcessEvents();
        }

        protected void ProcessEvents()
        {
            if (mBusy)
                return;
            mBusy = true;
            try
            {
                // A transition that pauses or stops the machine ends this loop; after a pause the
                // rest stay queued until a running Update. An event with no transition is dropped.
                while (mEvents.Count > 0 && mMode == MachineState.Running)
                {
                    Event e = mEvents.Dequeue();
                    Transition t = FindTransition(e);
                    if (t != null)
                        DoTransition(t, e);
                }
            }
            finally
            {
                mBusy = false;
            }
        }

        /// <summary>
        /// Exits up to the lowest state holding both source and target, then enters down to the
        /// target and its initial sub-states. A transition to the source itself leaves and re-enters it.
        /// </summary>
        protected void DoTransition(Transition _trans, Event _event)
        {
            State from = _trans.source;
            State to = _trans.target;
            State top = from.parent;
            // top becomes the nearest ancestor of the source above it that IsAncestorOf reports
            // for the target; if there is none, the event does nothing.
            while (top != null && !top.IsAncestorOf(to))
                top = top.parent;
            if (top == null)
                return;
            if (top.curState != null)
                top.curState.Exit(from, to, _event);
            _trans.OnTransition(_event);
            List<State> path = new List<State>();
            // For top T and target T>A>B the path is [B, A]; it is entered backwards, A then B,
            // and then B's initial sub-states.
            for (State s = to; s != top; s = s.parent)
                path.Add(s);
            for (int i = path.Count - 1; i >= 0; i--)
                path[i].EnterSelf(from, to, _event);
            to.EnterInit(from, to, _event);
        }
    }
}
