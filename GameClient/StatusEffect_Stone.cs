/*
 * Turns the target to stone. While active, all damage to it is set to zero and its encumbrance
 * check reports that it cannot attack, and activation strips its BUFF effects. LoadFX sets the
 * visuals: a stone shader swap, an enter prefab and an animator slowed to a near stop. It runs
 * when the character loads, or on an Idle animation after activation if visuals are not yet
 * loaded. Remove undoes this: it destroys fx, removes the shader, spawns an exit prefab held in fx
 * and restores animator speed. The effect ends after Stacks round ends, on the target's defeat, or
 * when the battle ends.
 */
using System;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;

public class StatusEffect_Stone : StatusEffect
{
	/// <summary>
	/// Set by LoadFX so the Idle-animation path loads visuals only once; OnCharacterLoaded calls
	/// LoadFX regardless of this flag.
	/// </summary>
	private bool fxLoaded;

	public StatusEffect_Stone()
	{
	}

	public override void Init()
	{
		base.Init();
		BattleEvents.OnAnimationPlayed += this.OnAnimationPlayed;
		BattleEvents.OnBattleEndIn += this.OnBattleEndIn;
		BattleEvents.OnRoundEndIn += this.OnRoundEndIn;
		BattleEvents.OnStatusEffectAdded += this.OnStatusEffectAdded;
		BattleEvents.OnCharacterEncumberanceCheck += this.OnCharacterEncumberanceCheck;
		BattleEvents.OnDamageAllocation += this.OnDamageAllocation;
		BattleEvents.OnCharacterDefeated += this.OnCharacterDefeated;
		BattleEvents.OnCharacterLoaded += this.OnCharacterLoaded;
	}

	public override void Activate()
	{
		base.Activate();
		if (this.TargetCharacter == null)
		{
			return;
		}
		// Becoming stone removes every BUFF-type effect already on the target.
		this.TargetCharacter.RemoveAllEffectsByType(EffectTypes.BUFF, null);
	}

	public override void Remove()
	{
		base.Remove();
		BattleEvents.OnAnimationPlayed -= this.OnAnimationPlayed;
		BattleEvents.OnBattleEndIn -= this.OnBattleEndIn;
		BattleEvents.OnRoundEndIn -= this.OnRoundEndIn;
		BattleEvents.OnStatusEffectAdded -= this.OnStatusEffectAdded;
		BattleEvents.OnCharacterEncumberanceCheck -= this.OnCharacterEncumberanceCheck;
		BattleEvents.OnDamageAllocation -= this.OnDamageAllocation;
		BattleEvents.OnCharacterDefeated -= this.OnCharacterDefeated;
		BattleEvents.OnCharacterLoaded -= this.OnCharacterLoaded;
		// The enter effect is destroyed before fx is reassigned to the exit effect below.
		if (this.fx != null)
		{
			UnityEngine.Object.Destroy(this.fx);
		}
		if (this.TargetCharacter == null)
		{
			return;
		}
		CharacterShaderSwap.Remove(this.TargetCharacter, ShaderSwapTypes.Stone);
		GameObject worldObject = this.TargetCharacter.GetWorldObject();
		if (worldObject == null)
		{
			return;
		}
		GameObject original = (GameObject)Resources.Load("Cinematic/Prefabs/Statue_Exit");
		// The exit instance is kept in fx, and its Stoneform component, if any, has end called on
		// it.
		this.fx = (GameObject)UnityEngine.Object.Instantiate(original, worldObject.transform.position, original.transform.rotation);
		if (this.fx != null)
		{
			Stoneform component = this.fx.GetComponent<Stoneform>();
			if (component != null)
			{
				component.end();
			}
		}
		Animator componentInChildren = worldObject.GetComponentInChildren<Animator>();
		if (componentInChildren != null)
		{
			// Returns the animator from LoadFX's near-zero speed to normal.
			componentInChildren.speed = 1f;
		}
	}

	protected override string IconId()
	{
		return "iS29";
	}

	private void OnAnimationPlayed(string animName, CharacterManager character, AnimatorStateInfo stateInfo)
	{
		if (this.TargetCharacter == null)
		{
			return;
		}
		if (this.TargetCharacter != character)
		{
			return;
		}
		if (animName != "Idle")
		{
			return;
		}
		// Visuals wait until Data.HasActivated is set and the target is idle.
		if (!this.Data.HasActivated)
		{
			return;
		}
		if (this.fxLoaded)
		{
			return;
		}
		this.LoadFX();
	}

	private void OnBattleEndIn()
	{
		// Battle end calls Remove directly instead of going through the target's RemoveEffect.
		this.Remove();
	}

	private void OnRoundEndIn(int activeTeamId)
	{
		// Counts every round end, so Stacks 3 ends the effect at the third one.
		this.Stacks--;
		if (this.Stacks > 0)
		{
			return;
		}
		if (this.TargetCharacter == null)
		{
			return;
		}
		this.TargetCharacter.RemoveEffect(this, null);
	}

	private void OnStatusEffectAdded(BattleStatusEffectModel model, ref bool cancelApplication)
	{
		if (model.Type != this.Data.Type)
		{
			return;
		}
		if (model.Target != this.Data.Target)
		{
			return;
		}
		// A repeat application is cancelled outright: neither Stacks nor Potency changes.
		cancelApplication = true;
	}

	private void OnCharacterEncumberanceCheck(CharacterManager character, ref bool canAttack)
	{
		if (this.TargetCharacter == null)
		{
			return;
		}
		if (this.TargetCharacter != character)
		{
			return;
		}
		canAttack = false;
	}

	private void OnDamageAllocation(BattleAbilityEffect source, CharacterManager target, string damageType, ref float damage)
	{
		if (this.TargetCharacter == null)
		{
			return;
		}
		if (this.TargetCharacter != target)
		{
			return;
		}
		// All damage to the target becomes zero, whatever its source or type, including damage
		// with a null effect.
		damage = 0f;
	}

	private void OnCharacterDefeated(CharacterManager character, BattleAbilityEffect source)
	{
		if (this.TargetCharacter == null)
		{
			return;
		}
		if (this.TargetCharacter != character)
		{
			return;
		}
		this.TargetCharacter.RemoveEffect(this, null);
	}

	private void OnCharacterLoaded(CharacterManager character)
	{
		if (this.TargetCharacter == null)
		{
			return;
		}
		if (this.TargetCharacter != character)
		{
			return;
		}
		this.LoadFX();
	}

	private void LoadFX()
	{
		if (this.TargetCharacter == null)
		{
			return;
		}
		if (this.TargetCharacter.GetWorldObject() == null)
		{
			return;
		}
		CharacterShaderSwap.Set(this.TargetCharacter, ShaderSwapTypes.Stone);
		// Reuses an existing fx so reloading the character does not spawn a second enter effect.
		if (this.fx == null)
		{
			GameObject original = (GameObject)Resources.Load("Cinematic/Prefabs/Statue_Enter");
			this.fx = (GameObject)UnityEngine.Object.Instantiate(original, this.TargetCharacter.GetWorldObject().transform.position, original.transform.rotation);
		}
		this.fxLoaded = true;
		Animator componentInChildren = this.TargetCharacter.GetWorldObject().GetComponentInChildren<Animator>();
		if (componentInChildren != null)
		{
			// A speed of 1E-13 all but freezes the current pose; Remove sets it back to 1.
			componentInChildren.speed = 1E-13f;
		}
	}
}
