/*
 * Item subtype whose static GetShieldRate returns 25 for Rocket damage and 50 for every other
 * type.
 */
using UnityEngine;

public class Armor : Item
{
	public static float GetShieldRate(DamageType damageType)
	{
		if (damageType == DamageType.Rocket)
			return 25f;
		else
			return 50f;
	}
}
