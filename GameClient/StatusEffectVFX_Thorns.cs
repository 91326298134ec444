/*
 * Thorns visual that keeps the base StatusEffectVFX behavior without changes.
 */
using UnityEngine;

public class StatusEffectVFX_Thorns : StatusEffectVFX
{

}
