/*
 * Counts an effect down on every round-end event, whatever the account ID. The effect is completed
 * and destroyed when one round remains. Deactivate unsubscribes and removes the effect from a
 * non-null target.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;

public class StatusEffect_Timed_EveryRound : StatusEffect {
	
	public override void Init() {
		base.Init();
		Timed = true;
	}
	
	public override void Activate() {
		bm = BattleManager.Instance;
		bm.OnRoundEndOut += OnRoundEndOut;
		DisplayNumber = Duration;
	}
	
	public override void Deactivate() {
		base.Deactivate();
		bm.OnRoundEndOut -= OnRoundEndOut;
		if (Target != null) Target.RemoveEffect(this);
	}
	
	private void OnRoundEndOut(int AccountRefID) {
		// Example: Duration 2 lasts two round ends; Duration 1 ends at the first one.
		if (DisplayNumber > 1) {
			DisplayNumber--;
			Target.StatusEffectUpdate(Target, this);
		}
		else {
			CompleteEffect();
			Destroy(this);
		}
	}
	
	public override void OnObjectDestroy() {
		base.OnObjectDestroy();
		Deactivate();
	}
	
	/// <summary>
	/// Unlike the timed base, this adds no rounds, so reapplying does not extend the count.
	/// </summary>
	public override void IncreaseEffect() {
		base.IncreaseEffect();
	}
}
