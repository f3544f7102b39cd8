/*
 * Collects the totals for an idle session or an offline settlement: summed gold and exp with their
 * bonus parts, plus three item lists. Incoming entries with the same item are merged into one
 * counted entry.
 */
using System.Collections.Generic;

public class HangUpSettlementItemInfo
{
    public IComonIconInfo itemInfo;
    public int count;
    public HangUpSettlementItemInfo(IComonIconInfo _info, int _count)
    {
        itemInfo = _info;
        count = _count;
    }
}

public class HangUpSettlementInfo
{
    public int gold = 0;
    public int specGold = 0;
    public int exp = 0;
    public int specExp = 0;
    public List<HangUpSettlementItemInfo> itemList = new List<HangUpSettlementItemInfo>();
    public List<HangUpSettlementItemInfo> extraList = new List<HangUpSettlementItemInfo>();
    public List<HangUpSettlementItemInfo> maoXianJiaList = new List<HangUpSettlementItemInfo>();

    public void Clear()
    {
        gold = 0;
        specGold = 0;
        exp = 0;
        specExp = 0;
        itemList.Clear();
        extraList.Clear();
        maoXianJiaList.Clear();
    }

    public bool isEmpty
    {
        get
        {
            // Only gold, exp and the main item list count here; an entry with only extra or
            // MaoXianJia items reports empty.
            return gold == 0 && exp == 0 && itemList.Count == 0;
        }
    }

    public void AddItemList(AotoSellAwardNode _node)
    {
        gold += _node.gold;
        specGold += _node.specGold;
        exp += _node.exp;
        specExp += _node.specExp;
        AddComonIconInfo(itemList, _node.getItemList);
    }
    public void AddExtraList(AotoSellAwardNode _node)
    {
        AddComonIconInfo(extraList, _node.GetFinalComonIconInfoList());
    }
    public void AddMaoXianJiaInfo(HangUpSettlementItemInfo _info)
    {
        AddComonIconInfo(maoXianJiaList, _info);
    }

    protected void AddComonIconInfo (List<HangUpSettlementItemInfo> _list, List<HangUpSettlementItemInfo> _nowget)
    {
        for (int i = 0; i < _nowget.Count; ++i)
        {
            AddComonIconInfo(_list, _nowget[i]);
        }
    }
    /// <summary>
    /// Property entries merge when their PropertyName matches. Other entries merge only when they
    /// are the same object, since == on the interface type compares references. When nothing
    /// matches, the incoming instance itself is added, so later merges change its count.
    /// </summary>
    protected void AddComonIconInfo(List<HangUpSettlementItemInfo> _list, HangUpSettlementItemInfo _nowget)
    {
        bool isadd = false;
        for (int i = 0; i < _list.Count; ++i)
        {
            if (_nowget.itemInfo.commonType == _list[i].itemInfo.commonType)
            {
                if (_nowget.itemInfo.commonType == ComonIconInfoType.property)
                {
                    PropertyIconInfo pinfo = _nowget.itemInfo as PropertyIconInfo;
                    PropertyIconInfo pinfo2 = _list[i].itemInfo as PropertyIconInfo;
                    if (pinfo.pName != pinfo2.pName)
                    {
                        continue;
                    }
                    _list[i].count += _nowget.count;
                    isadd = true;
                    break;
                }
                else
                {
                    if (_nowget.itemInfo == _list[i].itemInfo)
                    {
                        _list[i].count += _nowget.count;
                        isadd = true;
                        break;
                    }
                }
            }
        }
        if (false == isadd)
        {
            _list.Add(_nowget);
        }
    }
}
