/*
 * Tile triggers with explicit values: None = 0 and OpenDoor = 1.
 */
using UnityEngine;

namespace tk2dRuntime.TileMap
{
    public enum TriggerType
    {
        None = 0,
        OpenDoor = 1,
    }
}
