/*
 * A PaveFloor subtype that adds no members of its own.
 */
using UnityEngine;

public class YuanSu : PaveFloor {
}
