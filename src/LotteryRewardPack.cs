/*
 * One lottery reward entry: its kind, the property it grants, the amount and a rate.
 */
using UnityEngine;

public class LotteryRewardPack
{
    public LotteryRewardType rewardType;
    //属性
    public PropertyType propertyType;
    //属性数量
    public int value;
    public int rate;
}
