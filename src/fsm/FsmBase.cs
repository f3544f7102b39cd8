/*
 * MonoBehaviour base that builds an fsm.Machine in Awake and lets subclasses configure it in
 * InitStateMachine. Reset and Pause forward to the machine when one exists.
 */
namespace fsm
{
	
	using System;
	using UnityEngine;
	
	/// <summary>
	/// 动画，技能，buff的基类
	/// 本类实际上是对状态机的一个包装
	/// </summary>
	public class FSMBase:MonoBehaviour{
		/// <summary>
		/// Not serialized, so Unity never stores it; Awake rebuilds it on each instance.
		/// </summary>
		[NonSerialized()]
		public fsm.Machine stateMachine;
		protected virtual void Awake(){
			stateMachine = new fsm.Machine();
			this.InitStateMachine();
		}
	
		/// <summary>
		/// Unity also calls a method named Reset in the editor, which can happen before Awake has
		/// built the machine. The null check covers that case.
		/// </summary>
		virtual public void Reset(){
			if(stateMachine!=null)
			{
				stateMachine.Restart();
			}
		}
	
		protected virtual void InitStateMachine(){
		}

		public void Pause()
		{
			if(stateMachine!=null)
			{
				stateMachine.Pause ();
			}
		}
    }
}
