/*
 * Account flag bits that can be combined: Tester is 1 and Developer is 2, so both together make 3.
 */
using System;

namespace TorlaNex.MightAndMayhem.Client.Models
{
	[Flags]
	public enum AccountFlags
	{
		None = 0,
		Tester = 1,
		Developer = 2
	}
}
