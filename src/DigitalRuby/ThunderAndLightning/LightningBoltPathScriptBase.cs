/*
 * Abstract base for lightning prefab scripts that adds an inspector-editable, reorderable list of
 * game objects forming the bolt's path.
 */
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
    public abstract class LightningBoltPathScriptBase : LightningBoltPrefabScriptBase
    {
        [Header("Lightning Path Properties")]
        [ReorderableList("The game objects to follow for the lightning path")]
        public ReorderableList_GameObject LightningPath;
    }

}
