/*
 * Static helpers that put a character material into a named visual state by writing fixed values
 * to its shader properties. Every write is guarded by HasProperty, so only properties the
 * material's shader declares are written. The methods share no state. Each call overwrites the
 * same core set of properties: offset, tint, rim light and the three Fresnel values. Only
 * SetNormal, SetBoosting and SetGhosted also write the three normal multipliers. After SetLocked,
 * SetEnraged, SetFreeze, SetDoom or SetInvisible, those multipliers keep whatever the previous
 * call left. The result therefore depends on the order of calls.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

/// <summary>
/// Holds no fields; all methods are static and act only on the material passed in.
/// </summary>
public class CharacterShaderFunctions
{
		/// <summary>
		/// Resting look: the rim light is on only for characters that are both elite and linked to
		/// a fighter. Every other character gets a white rim with zero power and spread.
		/// </summary>
		public static void SetNormal(Material _Mat, Character character)
		{
				if(_Mat.HasProperty("_sOffset"))
						{
								_Mat.SetFloat("_sOffset", 0.9f);
						}

					if(_Mat.HasProperty("_TintColor"))
						{
							_Mat.SetColor("_TintColor", new Color(1, 1, 1, 1));
						}
					// Both conditions are required, so an elite character whose LinkedFighterId is
					// 0 takes the plain branch.
					if(character.IsElite && character.LinkedFighterId > 0)
						{

							if(_Mat.HasProperty("_RimLightColor"))
						{
							// The only non-white rim colour in this method, paired with a small
							// power and a wide spread.
							_Mat.SetColor("_RimLightColor", new Color(1, 0.8275f, 0.42f, 1));
						}
							if(_Mat.HasProperty("_RimPower"))
										{
												_Mat.SetFloat("_RimPower", 0.35f);
										}
										if (_Mat.HasProperty("_RimSpread")) 
					{
						_Mat.SetFloat("_RimSpread", 3.4f);
					}
						}
					else
						{

							// With power and spread both zero, the white rim colour set here has
							// no visible strength.
							if(_Mat.HasProperty("_RimLightColor"))
						{
							_Mat.SetColor("_RimLightColor", new Color(1, 1, 1, 1));
						}
						if(_Mat.HasProperty("_RimPower"))
										{
												_Mat.SetFloat("_RimPower", 0f);
										}
										if (_Mat.HasProperty("_RimSpread")) 
					{
						_Mat.SetFloat("_RimSpread", 0);
					}
					}

					// All three Fresnel values are zeroed so that a Fresnel effect left by
					// SetDoom, SetGhosted or SetInvisible does not persist.
					if(_Mat.HasProperty("_Fresnel_Trans_Power"))
						{
							_Mat.SetFloat("_Fresnel_Trans_Power", 0f);
						}
						if(_Mat.HasProperty("_Fresnel_Trans_Intensity"))
						{
							_Mat.SetFloat("_Fresnel_Trans_Intensity", 0f);
						}
						if(_Mat.HasProperty("_Fresnel_Trans_Switch"))
						{
							_Mat.SetFloat("_Fresnel_Trans_Switch", 0);
						}

						// These are the same three multipliers SetBoosting and SetGhosted write,
						// which restores them after any state that set them.
						if(_Mat.HasProperty("_XNormalMult"))
						{
								_Mat.SetFloat("_XNormalMult", 0.25f);
						}
						if(_Mat.HasProperty("_YNormalMult"))
						{
								_Mat.SetFloat("_YNormalMult", 0.45f);
						}
						if(_Mat.HasProperty("_ZNormalMult"))
						{
								_Mat.SetFloat("_ZNormalMult", 0.35f);
						}
		}

		/// <summary>
		/// Only the rim power comes from the caller; every other value is fixed. A caller that
		/// changes val over time gets a pulsing rim, for example 0 then 0.5 then 0.
		/// </summary>
		public static void SetBoosting(Material _Mat, float val)
		{
				if(_Mat.HasProperty("_sOffset"))
						{
								_Mat.SetFloat("_sOffset", 0.9f);
						}

					if(_Mat.HasProperty("_TintColor"))
						{
							_Mat.SetColor("_TintColor", new Color(1, 1, 1, 1));
						}

						if(_Mat.HasProperty("_RimLightColor"))
						{
							// The three-argument Color constructor gives alpha 1.
							_Mat.SetColor("_RimLightColor", new Color(0, 0.733f, 0.878f));
						}
						if(_Mat.HasProperty("_RimPower"))
										{
												_Mat.SetFloat("_RimPower", val);
										}
										if (_Mat.HasProperty("_RimSpread")) 
					{
						_Mat.SetFloat("_RimSpread", 2.5f);
					}

					if(_Mat.HasProperty("_Fresnel_Trans_Power"))
						{
							_Mat.SetFloat("_Fresnel_Trans_Power", 0f);
						}
						if(_Mat.HasProperty("_Fresnel_Trans_Intensity"))
						{
							_Mat.SetFloat("_Fresnel_Trans_Intensity", 0f);
						}
						if(_Mat.HasProperty("_Fresnel_Trans_Switch"))
						{
							_Mat.SetFloat("_Fresnel_Trans_Switch", 0);
						}

						if(_Mat.HasProperty("_XNormalMult"))
						{
								_Mat.SetFloat("_XNormalMult", 0.25f);
						}
						if(_Mat.HasProperty("_YNormalMult"))
						{
								_Mat.SetFloat("_YNormalMult", 0.45f);
						}
						if(_Mat.HasProperty("_ZNormalMult"))
						{
								_Mat.SetFloat("_ZNormalMult", 0.35f);
						}
	}

    /// <summary>
    /// Darkens the model to a tint of 0.12 in each colour channel, with the rim and Fresnel off.
    /// The normal multipliers are not written.
    /// </summary>
    public static void SetLocked(Material _Mat)
    {
        if(_Mat.HasProperty("_sOffset"))
						{
								_Mat.SetFloat("_sOffset", 0.9f);
						}

					if(_Mat.HasProperty("_TintColor"))
						{
							_Mat.SetColor("_TintColor", new Color(0.12f, 0.12f, 0.12f, 1));
						}

						if(_Mat.HasProperty("_RimLightColor"))
						{
							_Mat.SetColor("_RimLightColor", new Color(1, 1, 1, 1));
						}
						if(_Mat.HasProperty("_RimPower"))
										{
												_Mat.SetFloat("_RimPower", 0f);
										}
										if (_Mat.HasProperty("_RimSpread")) 
					{
						_Mat.SetFloat("_RimSpread", 0);
					}

					if(_Mat.HasProperty("_Fresnel_Trans_Power"))
						{
							_Mat.SetFloat("_Fresnel_Trans_Power", 0f);
						}
						if(_Mat.HasProperty("_Fresnel_Trans_Intensity"))
						{
							_Mat.SetFloat("_Fresnel_Trans_Intensity", 0f);
						}
						if(_Mat.HasProperty("_Fresnel_Trans_Switch"))
						{
							_Mat.SetFloat("_Fresnel_Trans_Switch", 0);
						}
    }

		/// <summary>
		/// The only state with a Fresnel switch of 0.5 while Fresnel power and intensity stay at 0.
		/// It also uses a medium white rim of power and spread 1.5.
		/// </summary>
		public static void SetGhosted(Material _Mat)
		{
				if(_Mat.HasProperty("_sOffset"))
						{
								_Mat.SetFloat("_sOffset", 0.9f);
						}

					if(_Mat.HasProperty("_TintColor"))
						{
							_Mat.SetColor("_TintColor", new Color(1, 1, 1, 1));
						}

						if(_Mat.HasProperty("_RimLightColor"))
						{
							_Mat.SetColor("_RimLightColor", new Color(1, 1, 1, 1));
						}
						if(_Mat.HasProperty("_RimPower"))
										{
												_Mat.SetFloat("_RimPower", 1.5f);
										}
										if (_Mat.HasProperty("_RimSpread")) 
					{
						_Mat.SetFloat("_RimSpread", 1.5f);
					}

					if(_Mat.HasProperty("_Fresnel_Trans_Power"))
						{
							_Mat.SetFloat("_Fresnel_Trans_Power", 0f);
						}
						if(_Mat.HasProperty("_Fresnel_Trans_Intensity"))
						{
							_Mat.SetFloat("_Fresnel_Trans_Intensity", 0f);
						}
						if(_Mat.HasProperty("_Fresnel_Trans_Switch"))
						{
							_Mat.SetFloat("_Fresnel_Trans_Switch", 0.5f);
						}

						if(_Mat.HasProperty("_XNormalMult"))
						{
								_Mat.SetFloat("_XNormalMult", 0.25f);
						}
						if(_Mat.HasProperty("_YNormalMult"))
						{
								_Mat.SetFloat("_YNormalMult", 0.45f);
						}
						if(_Mat.HasProperty("_ZNormalMult"))
						{
								_Mat.SetFloat("_ZNormalMult", 0.35f);
						}
		}

		

		/// <summary>
		/// Writes the same values as the non-elite branch of SetNormal, except that it leaves the
		/// normal multipliers unwritten.
		/// </summary>
		public static void SetEnraged(Material _Mat)
		{
				if(_Mat.HasProperty("_sOffset"))
						{
								_Mat.SetFloat("_sOffset", 0.9f);
						}

					if(_Mat.HasProperty("_TintColor"))
						{
							_Mat.SetColor("_TintColor", new Color(1, 1, 1, 1));
						}
					
						if(_Mat.HasProperty("_RimLightColor"))
						{
							_Mat.SetColor("_RimLightColor", new Color(1, 1, 1, 1));
						}
						if(_Mat.HasProperty("_RimPower"))
										{
												_Mat.SetFloat("_RimPower", 0f);
										}
										if (_Mat.HasProperty("_RimSpread")) 
					{
						_Mat.SetFloat("_RimSpread", 0);
					}

					if(_Mat.HasProperty("_Fresnel_Trans_Power"))
						{
							_Mat.SetFloat("_Fresnel_Trans_Power", 0f);
						}
						if(_Mat.HasProperty("_Fresnel_Trans_Intensity"))
						{
							_Mat.SetFloat("_Fresnel_Trans_Intensity", 0f);
						}
						if(_Mat.HasProperty("_Fresnel_Trans_Switch"))
						{
							_Mat.SetFloat("_Fresnel_Trans_Switch", 0);
						}
		}

		/// <summary>
		/// Lowers the tint alpha to 0.33 and applies a pure blue rim with a narrow spread of 0.25.
		/// </summary>
		public static void SetFreeze(Material _Mat)
		{
				if(_Mat.HasProperty("_sOffset"))
						{
								_Mat.SetFloat("_sOffset", 0.9f);
						}

					if(_Mat.HasProperty("_TintColor"))
						{
							_Mat.SetColor("_TintColor", new Color(1, 1, 1, 0.33f));
						}

						if(_Mat.HasProperty("_RimLightColor"))
						{
							_Mat.SetColor("_RimLightColor", new Color(0, 0, 1, 1));
						}
						if(_Mat.HasProperty("_RimPower"))
										{
												_Mat.SetFloat("_RimPower", 0.75f);
										}
										if (_Mat.HasProperty("_RimSpread")) 
					{
						_Mat.SetFloat("_RimSpread", 0.25f);
					}

					if(_Mat.HasProperty("_Fresnel_Trans_Power"))
						{
							_Mat.SetFloat("_Fresnel_Trans_Power", 0f);
						}
						if(_Mat.HasProperty("_Fresnel_Trans_Intensity"))
						{
							_Mat.SetFloat("_Fresnel_Trans_Intensity", 0f);
						}
						if(_Mat.HasProperty("_Fresnel_Trans_Switch"))
						{
							_Mat.SetFloat("_Fresnel_Trans_Switch", 0);
						}
		}

		/// <summary>
		/// The only method that sets a non-zero Fresnel intensity (17). It combines this with power
		/// 2, switch 1.25 and a dark, partly transparent tint and rim.
		/// </summary>
		public static void SetDoom(Material _Mat)
		{
				if(_Mat.HasProperty("_sOffset"))
						{
								_Mat.SetFloat("_sOffset", 0.9f);
						}

					if(_Mat.HasProperty("_TintColor"))
						{
							_Mat.SetColor("_TintColor", new Color(0.25f, 0.25f, 0.25f, 0.5f));
						}

						if(_Mat.HasProperty("_RimLightColor"))
						{
							_Mat.SetColor("_RimLightColor", new Color(0.2f, 0.2f, 0.2f, 0.75f));
						}
						if(_Mat.HasProperty("_RimPower"))
										{
												_Mat.SetFloat("_RimPower", .65f);
										}
										if (_Mat.HasProperty("_RimSpread")) 
					{
						_Mat.SetFloat("_RimSpread", .24f);
					}

					if(_Mat.HasProperty("_Fresnel_Trans_Power"))
						{
							_Mat.SetFloat("_Fresnel_Trans_Power", 2f);
						}
						if(_Mat.HasProperty("_Fresnel_Trans_Intensity"))
						{
							_Mat.SetFloat("_Fresnel_Trans_Intensity", 17f);
						}
						if(_Mat.HasProperty("_Fresnel_Trans_Switch"))
						{
							_Mat.SetFloat("_Fresnel_Trans_Switch", 1.25f);
						}
		}

		/// <summary>
		/// Rim off, with Fresnel power and switch at 1 but intensity at 0. It is the only state
		/// besides SetDoom whose Fresnel power is not zero.
		/// </summary>
		public static void SetInvisible(Material _Mat)
		{
				if(_Mat.HasProperty("_sOffset"))
						{
								_Mat.SetFloat("_sOffset", 0.9f);
						}

					if(_Mat.HasProperty("_TintColor"))
						{
							_Mat.SetColor("_TintColor", new Color(1, 1, 1, 1));
						}

						if(_Mat.HasProperty("_RimLightColor"))
						{
							_Mat.SetColor("_RimLightColor", new Color(1, 1, 1, 1));
						}
						if(_Mat.HasProperty("_RimPower"))
										{
												_Mat.SetFloat("_RimPower", 0f);
										}
										if (_Mat.HasProperty("_RimSpread")) 
					{
						_Mat.SetFloat("_RimSpread", 0f);
					}

					if(_Mat.HasProperty("_Fresnel_Trans_Power"))
						{
							_Mat.SetFloat("_Fresnel_Trans_Power", 1f);
						}
						if(_Mat.HasProperty("_Fresnel_Trans_Intensity"))
						{
							_Mat.SetFloat("_Fresnel_Trans_Intensity", 0f);
						}
						if(_Mat.HasProperty("_Fresnel_Trans_Switch"))
						{
							_Mat.SetFloat("_Fresnel_Trans_Switch", 1f);
						}
		}
}
