/*
 * Adds no members of its own; all behaviour comes from TileAssembly.
 */
using UnityEngine;
using DG.Tweening;

public class Obscured : TileAssembly
{

}
