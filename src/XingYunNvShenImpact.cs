/*
 * On a chance, adds intParam fire damage against non-boss mobs and records each one hit. Killing a
 * recorded mob queues a GoldNode worth upIntParam percent of the actor's FireAttack. The record is
 * cleared at each round exit, so a mob killed in a later round gives nothing.
 */
using System.Collections.Generic;

public class XingYunNvShenImpact : AbilityImpact {

	List<Actor> mListActor = new List<Actor>();
	/// <summary>
	/// _hurter 受伤害单位
	/// </summary>
	public override void ReCalculateDamageByAttacker(Actor _hurter, ref DamageValue _damageValue, out PerformNode _performNode)
	{
		_performNode = null;
        if (_hurter is Mob && !(_hurter as Mob).isBoss && IsProbability())
        {
			_damageValue.fireDamage += intParam;
			// The Contains check stores each mob only once, so a single Remove forgets it.
			if (!mListActor.Contains(_hurter))
            {
				mListActor.Add(_hurter);
            }
        }
	}

    /// <summary>
    /// _actor是死亡的单位
    /// </summary>
    public override void OnKill(Actor _actor, out PerformNode _performNode)
    {
        _performNode = null;
        if (_actor is Mob && !actor.tallyBook.isDeath && mListActor.Contains(_actor))
        {
            GoldNode goldNode = NodePool.GetNode<GoldNode>();
            // FireAttack 200 with upIntParam 25 gives 50.
            goldNode.SetActor(actor, actor.GetProperty(PropertyType.FireAttack) * upIntParam / 100);
            _performNode = goldNode;
            mListActor.Remove(_actor);
        }
    }

    public override void OnExitRound(out PerformNode _performNode)
    {
        _performNode = null;
        mListActor.Clear();
    }
}
