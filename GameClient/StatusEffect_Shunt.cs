using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;

/// <summary>
/// Status effect Shunt (i.S1_9) 
///
/// Reduces the source's damage output by a share of its offense.
/// </summary>
public class StatusEffect_Shunt : StatusEffect {
	
	public override void Init() {
		base.Init();
		Negative = false;

		bm.OnDamageAllocation += OnDamageAllocation;
	}

	/// <summary>
	/// Cuts damage only from the character that applied this effect. Example: offense 40 and
	/// multiplier 0.25 take 10 off each hit. A disrupted source keeps its full damage.
	/// </summary>
	public void OnDamageAllocation(CharacterManager source, BattleAbility ability, ref float value) {
		//Disrupted
		if (Source.Disrupted()) {
			return;
		}
		if (Source == source) {
			value -= source.Offense * Multiplier;
		}
	}

	public override void OnObjectDestroy() {
		base.OnObjectDestroy();
		Deactivate();
	}

	public override void Deactivate() {
		base.Deactivate();
		bm.OnDamageAllocation -= OnDamageAllocation;
	}

    public override string GetIconId() {
        return "iS1_9";
    }
}
