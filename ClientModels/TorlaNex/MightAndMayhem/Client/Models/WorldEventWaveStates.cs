namespace TorlaNex.MightAndMayhem.Client.Models
{
	/// <summary>
	/// Starts at 1. A default of 0 names no wave state. Account and WorldEventMenu name the same
	/// states differently: a wave ready to begin is Available/AtStart, the downtime after a wave is
	/// Cooldown/FinishedWave, a running wave (its battle can start) is Ready/InWave, and an event
	/// that has ended is Finished.
	/// </summary>
	public enum WorldEventWaveStates
	{
		None = 0,
		ReadyToBegin = 1,
		OnCooldown,
		Inactive,
		InWave,
		Available = ReadyToBegin,
		AtStart = ReadyToBegin,
		Cooldown = OnCooldown,
		FinishedWave = OnCooldown,
		Finished = Inactive,
		Ready = InWave
	}
}
