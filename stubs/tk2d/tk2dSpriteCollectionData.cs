// Stand-in for 2D Toolkit (tk2d): tk2dSpriteCollectionData, a built sprite collection; finds its sprites by id or name.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
    public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

    Dictionary<string, int> mNameToId;

    public int GetSpriteIdByName(string name)
    {
        return GetSpriteIdByName(name, 0);
    }

    public int GetSpriteIdByName(string name, int defaultValue)
    {
        if (mNameToId == null)
        {
            mNameToId = new Dictionary<string, int>();
            for (int i = 0; i < spriteDefinitions.Length; i++)
                if (spriteDefinitions[i] != null && !mNameToId.ContainsKey(spriteDefinitions[i].name))
                    mNameToId[spriteDefinitions[i].name] = i;
        }
        int id;
        return name != null && mNameToId.TryGetValue(name, out id) ? id : defaultValue;
    }

    public tk2dSpriteDefinition GetSpriteDefinition(string name)
    {
        int id = GetSpriteIdByName(name, -1);
        return id == -1 ? null : spriteDefinitions[id];
    }

    public tk2dSpriteDefinition GetSpriteDefinitionById(int id)
    {
        return id >= 0 && id < spriteDefinitions.Length ? spriteDefinitions[id] : null;
    }

    public tk2dSpriteDefinition FirstValidDefinition
    {
        get
        {
            foreach (tk2dSpriteDefinition def in spriteDefinitions)
                if (def != null && def.positions.Length > 0) return def;
            return null;
        }
    }
}
