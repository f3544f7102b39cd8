/*
 * Makes the owning actor immune to large single hits, but only while its current HP is at or above
 * intParam percent of max HP. Each damage channel is compared on its own against rateParam percent
 * of max HP. Every channel over that threshold is cut down and gets its own coloured "Immune" head
 * text. All those texts are gathered into one parallel node, which is returned. If no channel
 * exceeds the threshold, the perform node stays null.
 */
using UnityEngine;
/// <summary>
/// 伤害免疫，只要高血量状态伤害超过一定比例则免伤
/// </summary>
public class DamageMianYiImpact : BuffOverlayImpact
{
    public override void OnHurt(Actor _attacker, ref DamageValue _damagValue, out PerformNode _performNode)
    {
        _performNode = null;
        // Both sides are multiplied instead of dividing, so integer division can't round the test
        // away; e.g. curHp 600, maxHp 1000 and intParam 60 give 60000 >= 60000, so the check
        // passes.
        if (actor.tallyBook.curHp*100 >= actor.maxHp*intParam)
        {
            HurtText.MoveType _headDir =(HurtText.MoveType)(_attacker!= null?Utils.GetHeadDir(_attacker, actor):0);
            ParallelNode _immuneParallelNode = null;

            // Example: maxHp 1000 and rateParam 30 give a threshold of 300; a hit of exactly 300
            // is not blocked, because each test is strictly greater-than.
            int dValue = actor.maxHp * rateParam / 100;
            if (_damagValue.GetNormalDamage() > dValue)
            {
                HeadTextNode headTextNode = NodePool.GetNode<HeadTextNode>();
                headTextNode.SetHeadText(actor, "Immune", Color.white, _headDir, 44);
                // The parallel node is created only on the first immune channel, so a hit with no
                // immune channel returns null.
                if (_immuneParallelNode == null)
                {
                    _immuneParallelNode = NodePool.GetNode<ParallelNode>();
                }      
                _immuneParallelNode.AddNode(headTextNode);
                // Physical damage is left at 1, while each elemental channel below is set to 0.
                _damagValue.physicalDamage = 1;
            }

            if (_damagValue.fireDamage > dValue)
            {
                HeadTextNode headTextNode = NodePool.GetNode<HeadTextNode>();
                headTextNode.SetHeadText(actor, "Immune", GameUtils.fireDamageColor, _headDir, 44);
                if (_immuneParallelNode == null)
                {
                    _immuneParallelNode = NodePool.GetNode<ParallelNode>();
                }
                _immuneParallelNode.AddNode(headTextNode);
                _damagValue.fireDamage = 0;
            }

            if (_damagValue.iceDamage > dValue)
            {
                HeadTextNode headTextNode = NodePool.GetNode<HeadTextNode>();
                headTextNode.SetHeadText(actor, "Immune", GameUtils.iceDamageColor, _headDir, 44);
                if (_immuneParallelNode == null)
                {
                    _immuneParallelNode = NodePool.GetNode<ParallelNode>();
                }
                _immuneParallelNode.AddNode(headTextNode);
                _damagValue.iceDamage = 0;
            }

            if (_damagValue.thunderDamage > dValue)
            {
                HeadTextNode headTextNode = NodePool.GetNode<HeadTextNode>();
                headTextNode.SetHeadText(actor, "Immune", GameUtils.thunderDamageColor, _headDir, 44);
                if (_immuneParallelNode == null)
                {
                    _immuneParallelNode = NodePool.GetNode<ParallelNode>();
                }
                _immuneParallelNode.AddNode(headTextNode);
                _damagValue.thunderDamage = 0;
            }

            if (_damagValue.poisonDamage > dValue)
            {
                HeadTextNode headTextNode = NodePool.GetNode<HeadTextNode>();
                headTextNode.SetHeadText(actor, "Immune", GameUtils.poisonDamageColor, _headDir, 44);
                if (_immuneParallelNode == null)
                {
                    _immuneParallelNode = NodePool.GetNode<ParallelNode>();
                }
                _immuneParallelNode.AddNode(headTextNode);
                _damagValue.poisonDamage = 0;
            }

            _performNode = _immuneParallelNode;
        }
    }
}
