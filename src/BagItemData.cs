/*
 * Holds one bag item's configuration row as public serializable fields, together with ProtectInt
 * copies of ten of its numeric fields. Init fills those copies from the plain fields. It must
 * therefore run after the plain fields are set; until then the copies keep their initial values.
 * CombinAbilityCount is a separate holder of three integers and is not referenced by BagItemData.
 */
using System;

[Serializable]
public class BagItemData
{
    public int id;          
    public int nameLid;        
    public string icon;          
    public int itemSubType;          
    public int weaponType;          
    public int skillID;          
    public int desLid;          
    public int quality;   
    public int level;     
    public int overlayCount;  
    public int price;     
    public int hp;        
    public int hpRatio;   
    public int property;  
    public int strengthenProperty;
    public int strengthenID;
    public int defProperty;    
    public int resolveId;
    public int ignoreResolve;
    public string spriteName;  
    public string equipSpriteName;
    public string equipRSpriteName;
    public string regionProbability;  
    public string propertyMultiple;
    public string turretData;
    public string explodedItemType;
    public int value;         
    public int addValue;         
    public int addCount;         
    public int seal;         
    public int round;
    public int damage;
    public int costMp;        
    public int shilingProperty;
    public string abilitys;  
    public string baseAbilitys;  
    public int maxabilityNum;  
    public int matType;  
    public int matNextID;  
    public int matCombinLevel;  
    public string suits;  
    public int prefixLid;

    /// <summary>
    /// Before Init runs, protectCostMp holds 999999 and every other protected copy holds 0. Code
    /// that reads the protected copies too early sees these values rather than the row's own.
    /// </summary>
    public ProtectInt protectCostMp = (ProtectInt)999999;
    public ProtectInt protectDamage = (ProtectInt)0;
    public ProtectInt protectRound = (ProtectInt)0;
    public ProtectInt protectAddValue = (ProtectInt)0;
    public ProtectInt protectAddCount = (ProtectInt)0;
    public ProtectInt protectValue = (ProtectInt)0;
    public ProtectInt protectPrice = (ProtectInt)0;
    public ProtectInt protectHp = (ProtectInt)0;
    public ProtectInt protectHpRatio = (ProtectInt)0;
    public ProtectInt protectLevel = (ProtectInt)0;

    /// <summary>
    /// Converts each of the ten plain fields into its protected counterpart. A plain field changed
    /// afterwards is not reflected until Init is called again. Fields without a counterpart, such
    /// as quality or overlayCount, are not touched.
    /// </summary>
    public void Init()
    {
        protectCostMp = (ProtectInt)costMp;
        protectDamage = (ProtectInt)damage;
        protectRound = (ProtectInt)round;
        protectAddValue = (ProtectInt)addValue;
        protectAddCount = (ProtectInt)addCount;
        protectValue = (ProtectInt)value;
        protectPrice = (ProtectInt)price;
        protectHp = (ProtectInt)hp;
        protectHpRatio = (ProtectInt)hpRatio;
        protectLevel = (ProtectInt)level;
    }
}
/// <summary>
/// A plain record of an ability id, a level and a rate, with no methods or initializers.
/// </summary>
public class CombinAbilityCount
{
    public int abilityid;
    public int level;
    public int rate;
}
