using UnityEngine;
using DG.Tweening;
using Debuger;

/// <summary>
/// A tile with no behaviour beyond TileAssembly.
/// </summary>
public class Obscured : TileAssembly
{

}
