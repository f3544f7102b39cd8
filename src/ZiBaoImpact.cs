//自暴
public class ZiBaoImpact : AbilityImpact
{
    /// <summary>
    /// When an attacker kills the actor, it deals intParam damage reduced by rateParam percent per
    /// stack of the ability's buff: 100, rate 20 and 3 stacks give 40, and 5 stacks give nothing.
    /// </summary>
    public override void OnDeath(Actor _attacker, out PerformNode _performNode)
    {
        _performNode = null;
        if (_attacker != null)
        {
            int value = actor.GetBuffOverlay(this.abilityInfo.buffId);
            int damage = this.intParam * (100 - value * this.rateParam) / 100;
            if (damage > 0)
            {
                _performNode = _attacker.PerformHp(-damage, UnityEngine.Color.white, HurtText.MoveType.Middle, 40);
            }
        }
    }
}
