/*
 * Tile type that adds nothing to PaveFloor.
 */
using UnityEngine;
using tk2dRuntime.TileMap;

public class Thunder : PaveFloor {

}
