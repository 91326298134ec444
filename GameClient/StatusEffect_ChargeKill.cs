/*
 * Keeps at most one charge-kill effect per target by cancelling any further application of the
 * same type. The addedThisTurn flag is set on activation and cleared at every round end, whichever
 * team is active. A visual effect is attached only for one specific character ID, reloaded at
 * battle start once the effect has activated, and destroyed on removal.
 */
using UnityEngine;

using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

using Math = System.Math;

public class StatusEffect_ChargeKill : StatusEffect
{
    public bool addedThisTurn = false;

    public override void Init()
    {
        base.Init();

        BattleEvents.OnBattleStartIn += OnBattleStartIn;
        BattleEvents.OnRoundEndIn += OnRoundEndIn;
		BattleEvents.OnStatusEffectAdded += OnStatusEffectAdded;
	}

	public override void Activate()
	{
		base.Activate();

		LoadFX();

		addedThisTurn = true;
	}

    public override void Remove()
    {
        base.Remove();

        BattleEvents.OnBattleStartIn -= OnBattleStartIn;
        BattleEvents.OnRoundEndIn -= OnRoundEndIn;
		BattleEvents.OnStatusEffectAdded -= OnStatusEffectAdded;

		if (fx != null)
        {
			Destroy(fx);
        }
    }

	protected override string IconId()
	{
		return "iS53";
	}

	private void OnBattleStartIn()
    {
		if (!Data.HasActivated)
        {
			return;
        }

		LoadFX();
	}

	private void OnRoundEndIn(int teamId)
    {
        // Cleared for any team's round end, not only the target's.
        addedThisTurn = false;
    }

    private void OnStatusEffectAdded(BattleStatusEffectModel model, ref bool cancelApplication)
    {
		if (model.Type != Data.Type)
		{
			return;
		}
		if (model.Target != Data.Target)
		{
			return;
		}

		cancelApplication = true;
    }

    private void LoadFX()
    {
		// This guard keeps Activate and battle start from attaching a second copy of the visual.
		if (fx != null)
        {
			return;
        }

		if (TargetCharacter == null)
        {
			return;
        }
		if (TargetCharacter.GetWorldObject() == null)
        {
			return;
        }

		// Handle special FX stuff based on character
		if (TargetCharacter.CachedCharacter.CharacterID == 3120)
        {
			fx = BattleManager.LoadFX("ChargeKill", TargetCharacter.GetWorldObject(), "b_L_Revolver", string.Empty);
		}
	}
}
