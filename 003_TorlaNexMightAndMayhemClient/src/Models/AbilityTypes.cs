namespace TorlaNex.MightAndMayhem.Client.Models
{
	/// <summary>
	/// Starts at 1, so 0 is not a defined ability type. Passive is 2.
	/// </summary>
	public enum AbilityTypes
	{
		Active = 1,
		Passive
	}
}
