//掠夺
public class LueDuoImpact : AbilityImpact
{
    public override void OnKill(Actor _targeter, out PerformNode _performNode)
    {
        _performNode = null;
        // Only a living Slave actor that kills a Mob, with a successful roll, gains gold for the
        // player.
        if (this.IsProbability() && this.actor is Slave && _targeter is Mob && !actor.tallyBook.isDeath)
        {
            if (this.actor.mp > 0 || this.abilityInfo.costmp == 0)
            {
                ParallelNode node = this.actor.PerformMpChangeNode(UnityEngine.Mathf.Min(this.abilityInfo.costmp, this.actor.mp));
                this.actor.mp -= this.abilityInfo.costmp;

                GoldNode goldNode = NodePool.GetNode<GoldNode>();
                // Gold is (random 0..1 plus Luck/1000) times the actor's ability count, truncated
                // and clamped to 1..count, then intParam is added: 4 abilities, roll 0.6 and Luck
                // 100 give 0.7*4 = 2.8, so 2 plus intParam.
                int gold = UnityEngine.Mathf.Clamp((int)((UnityEngine.Random.value + PlayerInfo.instance.GetProperty(PropertyType.Luck, PropertyPart.all) / 1000f) * actor.abilityImpacts.Count), 1, actor.abilityImpacts.Count);
                goldNode.SetActor((Actor)PlayerStage.Instance.player, gold + this.intParam);
                // Without an MP node, the gold node is returned alone.
                if (null != node)
                {
                    node.AddNode(goldNode);
                    _performNode = node;
                }
                else
                {
                    _performNode = goldNode;
                }
            }
        }
    }
}
