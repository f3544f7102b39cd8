/*
 * Forms the base of the action node tree. RunNode drives each node's life cycle: the first call
 * from Inactive switches the node to Running and calls OnEnter. Every call then runs OnExcute, and
 * a Success or Failure result triggers OnExit. ResetData sets the node back to Inactive so that
 * its next RunNode enters again. The default OnExcute returns the stored state, which stays
 * Running after entry.
 */
using UnityEngine;


public class PerformNode
{
    public string nodeName
    {
        get
        {
            // This is the runtime type's full name, so it names the concrete subclass.
            return GetType().FullName;
        }
    }
    protected ActionResult actionResult;

    public ActionResult RunNode()
    {
        if (actionResult == ActionResult.Inactive)
        {
            actionResult = ActionResult.Running;
            OnEnter();
        }
        ActionResult _result = OnExcute();
        // Pressing Q logs the type of each node as it runs, which is meant for debugging.
        if (Input.GetKeyDown(KeyCode.Q))
        {
            Debuger.Log("type = " + GetType());
        }
        if (_result == ActionResult.Failure || _result == ActionResult.Success)
            OnExit();
        return _result;
    }

    protected virtual void OnEnter()
    {
    }

    protected virtual ActionResult OnExcute()
    {
        return actionResult;
    }

    protected virtual void OnExit()
    {
    }


    public virtual void ResetData()
    {
        actionResult = ActionResult.Inactive;
    }
}
