/*
 * Slot item with only the inherited fade and tint behavior.
 */
using UnityEngine;

public class SlotItemEgg : SlotItem
{
}
