/*
 * Behaves exactly like Exposed and adds no members of its own.
 */
using UnityEngine;

public class StatusEffect_DragonsBane : StatusEffect_Exposed 
{

}
