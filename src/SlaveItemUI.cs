/*
 * Scroll item type with nothing added to BetterScrollObject.
 */
using UnityEngine;

public class SlaveItemUI : BetterScrollObject
{

}
