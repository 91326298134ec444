/*
 * Alliance ranks valued 0 to 2; Officer aliases Captain and MEMBER aliases Member.
 */
namespace TorlaNex.MightAndMayhem.Client.Data
{
	public enum AllianceRanks
	{
		Member,
		Captain,
		Leader,
		Officer = Captain,
		MEMBER = Member
	}
}
