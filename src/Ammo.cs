/*
 * Item subtype carrying one Inspector-set AmmoType value under a Properties header.
 */
using UnityEngine;

public class Ammo : Item
{
	[Header("Properties")]
	public AmmoType type;
}
