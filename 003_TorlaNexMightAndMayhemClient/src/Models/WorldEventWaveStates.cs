namespace TorlaNex.MightAndMayhem.Client.Models
{
	/// <summary>
	/// Starts at 1. A default of 0 names no wave state.
	/// </summary>
	public enum WorldEventWaveStates
	{
		ReadyToBegin = 1,
		OnCooldown,
		Inactive,
		Available,
		None,
		InWave,
		FinishedWave,
		AtStart,
		Finished,
		Cooldown = OnCooldown,
		Ready = ReadyToBegin
	}
}
