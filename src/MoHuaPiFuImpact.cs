//魔化皮肤
public class MoHuaPiFuImpact : AbilityImpact
{
    /// <summary>
    /// Normal damage taken since the last round start; OnHurt adds to it and OnEnterRound resets
    /// it.
    /// </summary>
    private ProtectInt mSumdamge = 0;
    public override void OnEnterRound(out PerformNode _performNode)
    {
        base.OnEnterRound(out _performNode);
        // Without damage taken, or when the roll fails, nothing is healed, but the sum is still
        // reset below.
        if (this.mSumdamge > 0 && this.IsProbability())
        {
            ParallelNode pnode = NodePool.GetNode<ParallelNode>();
            _performNode = pnode;

            // The heal is rateParam percent of the damage sum, at least 1: 250 damage at 20
            // percent heals 50.
            int hp = UnityEngine.Mathf.Max(1,(int)(this.mSumdamge * this.rateParam / 100));
            // Heals every living non-enemy within countParam tiles of the actor by the same
            // amount.
            PlayerStage.Instance.GetSceneObjByRange(this.actor.tallyBook.curXpos, this.actor.tallyBook.curYpos, this.countParam, (a) =>
            {
                if (a is Actor)
                {
                    Actor cActor = a as Actor;
                    if (!cActor.tallyBook.isDeath && !CombatUtils.IsEnemy(this.actor, cActor))
                    {
                        PerformNode cPerformNode = cActor.PerformHp(hp, GameUtils.huixueColor, HurtText.MoveType.Middle, 30);
                        pnode.AddNode(cPerformNode);
                    }
                }
            });
        }

        this.mSumdamge = 0;
    }
    public override void OnHurt(Actor _attacker, ref DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        this.mSumdamge +=_damagValue.GetNormalDamage();
    }
}
