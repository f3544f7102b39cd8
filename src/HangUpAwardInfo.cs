/*
 * Holds the display line for one turn of live idle play. It shows placeholder text until OnAward
 * records that turn's reward through its AotoSellAwardNode and rewrites the text with the gold,
 * exp and item totals.
 */
using UnityEngine;

public class HangUpAwardInfo
{
    public int index;
    public string info;
    public bool isCombat;
    public float cd;
    public AotoSellAwardNode node;

    public HangUpAwardInfo(int _count)
    {
        index = _count;
        // Stays true from construction until OnAward runs for this turn.
        isCombat = true;
        info = LanguageManager.Instance.GetLanguage(125);
        node = new AotoSellAwardNode();
    }

    public void OnAward(RewardInfo _info,int _count,RewardFromType _type)
    {
        node.OnAward(_info, _count, _type);
        // Bonus gold or exp is appended in a green colour tag only when it is above zero; for
        // example, gold 100 with specGold 20 gives "100[00ff00](+20)[-]".
        info = LanguageManager.Instance.GetLanguage(126, (node.gold.ToString() + (node.specGold > 0 ? "[00ff00](+" + node.specGold + ")[-]" : "")), (node.exp.ToString() + (node.specExp > 0 ? "[00ff00](+" + node.specExp + ")[-]" : "")));
        if (_info.itemIdList.Count > 0)
        {
            // Picks entry 127, 128 or 129 by item count, capped at three: one item gives 127, and
            // five items give 126 + 3 = 129.
            int lanid = 126 + Mathf.Min(3, _info.itemIdList.Count);
            info += LanguageManager.Instance.GetLanguage(lanid, node.GetItemAwardDes());
        }
        isCombat = false;
    }
}
