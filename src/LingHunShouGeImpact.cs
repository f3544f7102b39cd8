/// <summary>
/// Kill-reward ability that runs only while the owner is alive. It heals by intParam plus
/// intParam*ZhiLiaoXiaoGuo/10000; for example, 100 with a property of 2000 heals 120. It shows the
/// heal as head text, adds upBuffId when it is positive, and, on a probability roll against a Mob,
/// adds a gold node for that mob's rewardGold. All of these go into one ParallelNode returned
/// through _performNode.
/// </summary>
public class LingHunShouGeImpact : AbilityImpact
{
    public override void OnKill(Actor _actor, out PerformNode _performNode)
    {
        _performNode = null;
        if (!actor.tallyBook.isDeath)
        {
            ParallelNode pNode = NodePool.GetNode<ParallelNode>();
            _performNode = pNode;
            HeadTextNode hNode = NodePool.GetNode<HeadTextNode>();
            pNode.AddNode(hNode);
            int l = intParam + intParam * actor.GetProperty(PropertyType.ZhiLiaoXiaoGuo) / 10000;
            hNode.SetHurtValue(actor, l, GameUtils.huixueColor,
                Utils.GetHeadDir(actor, _actor), 40);
            actor.tallyBook.curHp += l;
            if (upBuffId > 0)
            {
                actor.AddBuff(null, upBuffId);
            }
            if(IsProbability() && _actor is Mob)
            {
                Mob mob = _actor as Mob;
                GoldNode gNode = NodePool.GetNode<GoldNode>();
                gNode.SetActor(actor, mob.mobInfo.rewardGold);
                pNode.AddNode(gNode);
            }
        }
    }
}
