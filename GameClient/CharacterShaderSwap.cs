/*
 * Gives a character's world object a temporary look by attaching a CharacterShaderSwap component.
 * For Provoke or Shroud, it also overrides shader properties on the first material of each skinned
 * mesh renderer under that object. Set and Remove are the entry points. Because the component's
 * presence blocks a new Set, only one look applies at a time. Original values are kept in
 * matSwaps, and OnDestroy writes them back, so destroying the component undoes the look.
 */
using UnityEngine;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Models;

public class CharacterShaderSwap : MonoBehaviour
{
	/// <summary>
	/// Only the two init methods assign this, so looks that merely mark the character keep its
	/// default value.
	/// </summary>
	public EffectTypes type;
	/// <summary>
	/// The look Set put on the character; Remove takes off only that look.
	/// </summary>
	public ShaderSwapTypes swapType;
	/// <summary>
	/// Holds one entry per changed material with its original values for OnDestroy; it stays empty
	/// for marker-only looks.
	/// </summary>
	List<MaterialSwapData> matSwaps = new List<MaterialSwapData>();

	/// <summary>
	/// Puts the look on the character unless it already wears one (the first look stays, as with
	/// InitShroud). Provoke and Shroud change the materials; the other looks only mark the
	/// character.
	/// </summary>
	public static void Set(CharacterManager cm, ShaderSwapTypes swapType)
	{
		if (cm == null || cm.WorldObject == null) return;
		if (cm.WorldObject.GetComponent<CharacterShaderSwap>() != null) return;

		if (swapType == ShaderSwapTypes.Provoke)
			InitProvoked(cm);
		else if (swapType == ShaderSwapTypes.Shroud)
			InitShroud(cm);
		else
			cm.WorldObject.AddComponent<CharacterShaderSwap>();

		// Reads the component back after whichever branch added it, so every look records its type
		// here for Remove to compare.
		cm.WorldObject.GetComponent<CharacterShaderSwap>().swapType = swapType;
	}

	/// <summary>
	/// Takes the look off again (destroying the component restores the materials) when it is the
	/// one Set put on.
	/// </summary>
	public static void Remove(CharacterManager cm, ShaderSwapTypes swapType)
	{
		if (cm == null || cm.WorldObject == null) return;

		CharacterShaderSwap swap = cm.WorldObject.GetComponent<CharacterShaderSwap>();
		// A Remove for a different type leaves the current look in place. Unity delays Destroy
		// until the end of the frame, so a Set in the same frame still finds this component and
		// returns.
		if (swap != null && swap.swapType == swapType)
			Destroy(swap);
	}

	void OnDestroy()
	{
		//reset material properties
		if (matSwaps == null) return;
		foreach (MaterialSwapData data in this.matSwaps)
		{
			// Writes each saved value back into the same material the init method changed.
			this.SetCharacterMaterial_Normal(data);
		}

		this.matSwaps.Clear();
	}
	
	private void SetCharacterMaterial_Normal(MaterialSwapData data)
	{
		// Properties the material lacks were never saved, so the same HasProperty checks skip them
		// here.
		if (data != null && data._Mat != null)
		{
			if (data._Mat.HasProperty("_Fresnel_Trans_Power")) data._Mat.SetFloat("_Fresnel_Trans_Power", data._Fresnel_Trans_Power);
			if (data._Mat.HasProperty("_Fresnel_Trans_Switch")) data._Mat.SetFloat("_Fresnel_Trans_Switch", data._Fresnel_Trans_Switch);
			if (data._Mat.HasProperty("_Desaturated")) data._Mat.SetFloat("_Desaturated", data._Desaturated);
			if (data._Mat.HasProperty("_sOffset")) data._Mat.SetFloat("_sOffset", data._sOffset);
			if (data._Mat.HasProperty("_YNormalMult")) data._Mat.SetFloat("_YNormalMult", data._YNormalMult);
		}
	}

	public static void InitShroud(CharacterManager cm)
	{
		CharacterShaderSwap swap = cm.WorldObject.GetComponent<CharacterShaderSwap>();
		// Only a fresh component applies the shroud. Called directly, this leaves swapType at its
		// default.
		if (swap == null)
		{
			swap = cm.WorldObject.AddComponent<CharacterShaderSwap>();
			swap.initShroud(cm);
		}
	}

	void initShroud(CharacterManager cm)
	{
		if (cm == null || cm.WorldObject == null) return;

		this.type = EffectTypes.Shroud;

		SkinnedMeshRenderer[] smrs = cm.WorldObject.GetComponentsInChildren<SkinnedMeshRenderer>();
		
		foreach(SkinnedMeshRenderer smr in smrs)
		{
			// Only the first material of each renderer is changed, and renderers without materials
			// add no entry.
			if (smr.materials != null && smr.materials.Length > 0)
			{
				Material m = smr.materials[0];
				MaterialSwapData data = new MaterialSwapData();
				data._Mat = m;

				// For each property the material has, the original is saved before being
				// overwritten; for example, _Desaturated becomes 1.0 and regains its saved value
				// on destroy.
				if (m.HasProperty("_Fresnel_Trans_Power"))
				{
					data._Fresnel_Trans_Power = m.GetFloat("_Fresnel_Trans_Power");
					m.SetFloat("_Fresnel_Trans_Power", 0.78f);
				}

				if (m.HasProperty("_Fresnel_Trans_Switch"))
				{
					data._Fresnel_Trans_Switch = m.GetFloat("_Fresnel_Trans_Switch");
					m.SetFloat("_Fresnel_Trans_Switch", 0.84f);
				}

				if (m.HasProperty("_Desaturated"))
				{
					data._Desaturated = m.GetFloat("_Desaturated");
					m.SetFloat("_Desaturated", 1.0f);
				}

				if (m.HasProperty("_sOffset"))
				{
					data._sOffset = m.GetFloat("_sOffset");
					m.SetFloat("_sOffset", 0.75f);
				}

				if (m.HasProperty("_YNormalMult"))
				{
					data._YNormalMult = m.GetFloat("_YNormalMult");
					m.SetFloat("_YNormalMult", 1.0f);
				}

				this.matSwaps.Add(data);
			}
		}
	}

	public static void InitProvoked(CharacterManager cm)
	{
		CharacterShaderSwap swap = cm.WorldObject.GetComponent<CharacterShaderSwap>();
		if (swap == null)
		{
			swap = cm.WorldObject.AddComponent<CharacterShaderSwap>();
			swap.initProvoked(cm);
		}
	}

	public void initProvoked(CharacterManager cm)
	{
		if(cm == null || cm.WorldObject == null) return;

		this.type = EffectTypes.Provoked;

		SkinnedMeshRenderer[] smrs = cm.WorldObject.GetComponentsInChildren<SkinnedMeshRenderer>();
		
		foreach(SkinnedMeshRenderer smr in smrs)
		{
			if (smr.materials != null && smr.materials.Length > 0)
			{
				Material m = smr.materials[0];
				MaterialSwapData data = new MaterialSwapData();
				data._Mat = m;

				if (m.HasProperty("_Fresnel_Trans_Power"))
				{
					data._Fresnel_Trans_Power = m.GetFloat("_Fresnel_Trans_Power");
					m.SetFloat("_Fresnel_Trans_Power", 0.75f);
				}

				if (m.HasProperty("_Fresnel_Trans_Switch"))
				{
					data._Fresnel_Trans_Switch = m.GetFloat("_Fresnel_Trans_Switch");
					m.SetFloat("_Fresnel_Trans_Switch", 0.65f);
				}

				if (m.HasProperty("_Desaturated"))
				{
					data._Desaturated = m.GetFloat("_Desaturated");
					m.SetFloat("_Desaturated", 1.0f);
				}

				// For Provoke, _sOffset and _YNormalMult are saved but not changed, so restoring
				// them writes back the values they already hold.
				if (m.HasProperty("_sOffset"))
				{
					data._sOffset = m.GetFloat("_sOffset");
				}

				if (m.HasProperty("_YNormalMult"))
				{
					data._YNormalMult = m.GetFloat("_YNormalMult");
				}

				this.matSwaps.Add(data);
			}
		}
	}
	
}
