/*
 * Declares Poison as a PaveFloor subtype with no members or behavior of its own.
 */
using UnityEngine;

public class Poison : PaveFloor
{
}
