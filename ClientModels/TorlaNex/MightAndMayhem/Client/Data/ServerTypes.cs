/*
 * Server targets valued 0 to 8; LiveServer and LocalDev alias Live and Local.
 */
namespace TorlaNex.MightAndMayhem.Client.Data
{
	public enum ServerTypes
	{
		Local,
		PC,
		Test,
		QA,
		DeprecatedProduction,
		Production,
		Steam,
		Release,
		Live,
		LiveServer = Live,
		LocalDev = Local
	}
}
