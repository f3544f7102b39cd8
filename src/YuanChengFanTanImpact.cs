//远程反弹
public class YuanChengFanTanImpact : AbilityImpact
{
    public override void OnHurt(Actor _attacker, ref DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        // The chance is probability out of 100, halved only when rateParam is positive and base
        // physical defense does not exceed base physical attack.
        int probValue = probability;
        if (rateParam>0 && actor.actorInfo.GetProperty(PropertyType.PhysicalDefense,PropertyPart.basics)<= actor.actorInfo.GetProperty(PropertyType.PhysicalAttack, PropertyPart.basics))
        {
            probValue /= 2;
        }
        // Only bullet attacks qualify.
        if (_attacker.attackType == AttackType.Bullet && UnityEngine.Random.Range(0, 100) < probValue)
        {
            // The incoming hit is reduced to 1 physical damage, with every other damage type
            // zeroed.
            _damagValue.physicalDamage = 1;
            _damagValue.fireDamage = 0;
            _damagValue.thunderDamage = 0;
            _damagValue.poisonDamage = 0;
            _damagValue.iceDamage = 0;
            _damagValue.fixedDamage = 0;

            // A bullet using the attacker's own bullet assets flies from this actor back to the
            // attacker's tile.
            MobBulletNode cBullet = NodePool.GetNode<MobBulletNode>();
            cBullet.SetBullet(_attacker.actorInfo.bullettPath, _attacker.actorInfo.bulletExplosionPath);
            UnityEngine.Vector3 lastpos = Utils.CoordinationToPoint(_attacker.tallyBook.curXpos, _attacker.tallyBook.curYpos);
            cBullet.SetBulletPath(this.actor.position, lastpos);

            // Returned damage is intParam percent of this actor's current HP, at least 1: 300 HP
            // at 10 percent deals 30.
            PerformNode cPerformNode = _attacker.PerformHp(-UnityEngine.Mathf.Max(1, this.actor.tallyBook.curHp * this.intParam / 100), UnityEngine.Color.white, Utils.GetHeadDir(this.actor, _attacker), 28);
            cBullet.AddNode(_attacker, cPerformNode);

            _performNode = cBullet;
        }
    }
}
