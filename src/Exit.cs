/*
 * A tile type with no behaviour of its own beyond TileAssembly.
 */
using UnityEngine;

public class Exit : TileAssembly
{

}
