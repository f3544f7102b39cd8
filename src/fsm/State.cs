/*
 * Builds a tree of states in which each parent points at one active child through mCurState, and
 * entering, exiting, per-frame actions and transition lookup all follow that active chain. Parents
 * must be built before their children, since the constructor registers the new state with its
 * parent and inherits the parent's Machine. Entry goes outer to inner through EnterSelf and
 * EnterInit, exit goes inner to outer. FindTransition and IsAncestorOf give a transition the
 * matching rule and whether a state lies under another.
 */
using System.Collections.Generic;

namespace fsm
{
    /// <summary>
    /// 状态：可包含子状态（第一个加入的子状态为初始状态），进入时依次进入初始子状态。
    /// Transitions added with Add are tested on the active states from the innermost outwards.
    /// </summary>
    public class State
    {
        public delegate void EventHandler(State _from, State _to, Event _event);
        public delegate void ActionHandler(State _curState);

        public string name;
        public EventHandler onEnter;
        public EventHandler onExit;
        public ActionHandler onAction;

        protected State mParent;
        protected Machine mMachine;
        protected List<State> mChildren = new List<State>();
        protected List<Transition> mTransitions = new List<Transition>();
        protected State mInitState;
        protected State mCurState;

        public State parent { get { return mParent; } }
        public Machine machine { get { return mMachine; } }
        public State initState { get { return mInitState; } set { mInitState = value; } }
        // 当前激活的子状态
        public State curState { get { return mCurState; } }

        public State(string _name, State _parent = null)
        {
            name = _name;
            mParent = _parent;
            if (mParent != null)
            {
                mParent.mChildren.Add(this);
                // Only the first child registered becomes the initial state; setting initState
                // later replaces it.
                if (mParent.mInitState == null)
                    mParent.mInitState = this;
                // A direct child of a Machine takes that Machine; deeper states copy their
                // parent's, so a tree whose root is not a Machine has no machine anywhere.
                mMachine = mParent as Machine ?? mParent.mMachine;
            }
        }

        /// <summary>
        /// Transitions are kept in the order added, and FindTransition returns the first match, so
        /// an earlier one wins when several test true for the same event.
        /// </summary>
        public T Add<T>(State _target, int _eventID) where T : EventTransition, new()
        {
            T trans = new T();
            trans.source = this;
            trans.target = _target;
            trans.eventID = _eventID;
            mTransitions.Add(trans);
            return trans;
        }

        // Marks this state active in its parent, then calls onEnter.
        internal void EnterSelf(State _from, State _to, Event _event)
        {
            if (mParent != null)
                mParent.mCurState = this;
            if (onEnter != null)
                onEnter(_from, _to, _event);
        }

        // Enters the initial sub-states down to a leaf.
        internal void EnterInit(State _from, State _to, Event _event)
        {
            // Starts at this state's initial child, not at this state, so the state itself must be
            // entered separately. Example: A with init B, and B with init C: A.EnterInit enters B,
            // then C.
            State s = mInitState;
            while (s != null)
            {
                s.EnterSelf(_from, _to, _event);
                s = s.mInitState;
            }
        }

        // Exits the active sub-states first, innermost first, then this state.
        internal void Exit(State _from, State _to, Event _event)
        {
            if (mCurState != null)
                mCurState.Exit(_from, _to, _event);
            if (onExit != null)
                onExit(_from, _to, _event);
            // The check leaves the parent's pointer alone when a sibling has already been made
            // active.
            if (mParent != null && mParent.mCurState == this)
                mParent.mCurState = null;
        }

        /// <summary>
        /// A state's onAction fires before its active child's.
        /// </summary>
        internal void Action()
        {
            if (onAction != null)
                onAction(this);
            if (mCurState != null)
                mCurState.Action();
        }

        internal Transition FindTransition(Event _event)
        {
            // Asking the active child first lets an inner state's transition shadow an outer one
            // for the same event.
            if (mCurState != null)
            {
                Transition t = mCurState.FindTransition(_event);
                if (t != null)
                    return t;
            }
            for (int i = 0; i < mTransitions.Count; i++)
            {
                if (mTransitions[i].TestEvent(_event))
                    return mTransitions[i];
            }
            return null;
        }

        internal bool IsAncestorOf(State _state)
        {
            // The walk starts at _state itself, so a state counts as its own ancestor; null gives
            // false.
            for (State s = _state; s != null; s = s.mParent)
            {
                if (s == this)
                    return true;
            }
            return false;
        }
    }
}
