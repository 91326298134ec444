/*
 * Keeps a dead target's revive countdown, dropping Stacks by one at each round end. When the
 * countdown reaches zero it revives the target with Potency of its max health and starts a delayed
 * FX coroutine. If the target is alive at a round end, the effect removes itself, so it only
 * persists while its target is dead. Any revive of the target removes the effect through
 * OnCharacterRevived. A repeat application on the same target is cancelled and keeps the shorter
 * countdown.
 */
using System;
using System.Collections;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;

public class StatusEffect_Reincarnate : StatusEffect
{
	public StatusEffect_Reincarnate()
	{
	}

	public override void Init()
	{
		base.Init();
		BattleEvents.OnRoundEndIn += this.OnRoundEndIn;
		BattleEvents.OnStatusEffectAdded += this.OnStatusEffectAdded;
		BattleEvents.OnCharacterRevived += this.OnCharacterRevived;
	}

	public override void Remove()
	{
		base.Remove();
		BattleEvents.OnRoundEndIn -= this.OnRoundEndIn;
		BattleEvents.OnStatusEffectAdded -= this.OnStatusEffectAdded;
		BattleEvents.OnCharacterRevived -= this.OnCharacterRevived;
	}

	protected override string IconId()
	{
		return "iS44";
	}

	private void OnRoundEndIn(int activeTeamId)
	{
		if (this.TargetCharacter == null)
		{
			return;
		}
		if (!this.TargetCharacter.CachedCharacter.IsDead)
		{
			this.TargetCharacter.RemoveEffect(this, null);
			return;
		}
		this.Stacks--;
		if (this.Stacks > 0)
		{
			return;
		}
		// The coroutine starts before the revive is tried, so the FX plays even when ApplyRevive
		// returns false.
		base.StartCoroutine(this.ShowFX());
		// Example: Health 800 and Potency 0.25 revive for 200; floating text shows only on a
		// successful revive.
		if (this.TargetCharacter.ApplyRevive(null, (float)this.TargetCharacter.CachedCharacter.Health * this.Potency, 1.8f, false))
		{
			BattleHUD.ShowFloatingText(this.TargetCharacter, Localization.GetString(4839, new object[0]), QueuedTextTriggers.Immediate);
		}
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
		cancelApplication = true;
		// Keeps the smaller remaining count, so reapplying never delays the revive.
		this.Stacks = Math.Min(model.Stacks, this.Stacks);
	}

	private void OnCharacterRevived(CharacterManager character)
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

	private IEnumerator ShowFX()
	{
		// Target and world object are checked after the wait because either may be gone by the
		// time it ends.
		yield return new WaitForSeconds(1.75f);
		if (this.TargetCharacter == null)
		{
			yield break;
		}
		GameObject wo = this.TargetCharacter.GetWorldObject();
		if (wo == null)
		{
			yield break;
		}
		Transform wot = wo.transform;
		if (wot == null)
		{
			yield break;
		}
		GameObject reanimateFX = (GameObject)Resources.Load("Cinematic/Prefabs/Reincarnate", typeof(GameObject));
		if (reanimateFX != null)
		{
			UnityEngine.Object.Instantiate(reanimateFX, wot.position, reanimateFX.transform.rotation);
		}
		// The path is looked up under the character's transform; if an ash pile is found it is
		// handed to the scene loader's Effects group and destroyed 1.5 seconds later.
		Transform AshPile = wot.FindChild("b_Origin/Death_Ashes(Clone)");
		if (AshPile != null)
		{
			BattleSceneLoader.AddChild(AshPile, BattleSceneLoader.BattleObjectTypes.Effects);
			UnityEngine.Object.Destroy(AshPile.gameObject, 1.5f);
		}
		yield break;
	}
}
