/*
 * Visual states a shader swap can select.
 */
using UnityEngine;

public enum ShaderSwapTypes
{
	Default,
	Immunized,
	Provoke,
	Shroud,
	Frozen,
	Stone,
	VoidRage,
	Ionize,
	Hologram,
	Polarize_Neg,
	Polarize_Pos
}
