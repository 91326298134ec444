/*
 * Behaves exactly like Stun and adds no members of its own.
 */
using UnityEngine;

public class StatusEffect_EMP : StatusEffect_Stun
{
	
}
