/*
 * Multiplies the timescale by Amount for Duration through TimeManager, but only when a source
 * character is set.
 */
using UnityEngine;

public class CA_SlowTime : CA_BaseAction {
	public float Duration = 0.0f;
	public float Amount = 0.0f;

	public CA_SlowTime() : base() { }

	public override void OnLoad()
	{
		base.OnLoad();
		ActionType = CineModAction.SlowTime; 
	} 
	public override void OnActivate()
	{
		base.OnActivate();

		if (Source == null) return;

		TimeManager.MultiplyTimescale(Amount, Duration);
	}
}
