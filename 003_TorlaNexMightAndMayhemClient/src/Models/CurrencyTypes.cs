namespace TorlaNex.MightAndMayhem.Client.Models
{
	/// <summary>
	/// Starts at 1: Orbs 1 to Tokens 5. A default of 0 names no currency.
	/// </summary>
	public enum CurrencyTypes
	{
		Orbs = 1,
		Gold,
		Gems,
		Dust,
		Tokens
	}
}
