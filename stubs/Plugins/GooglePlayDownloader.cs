// Stand-in for the GooglePlayDownloader plug-in (Android expansion files). The main expansion file is reported present,
// at a path under Application.persistentDataPath, so there is never anything to fetch.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
	/// <summary>The folder that holds the expansion files.</summary>
	public static string GetExpansionFilePath() { return Path.Combine(Application.persistentDataPath, "obb"); }

	/// <summary>The main expansion file in that folder, or null when there is no folder.</summary>
	public static string GetMainOBBPath(string expansionFilePath)
	{
		return string.IsNullOrEmpty(expansionFilePath) ? null : Path.Combine(expansionFilePath, "main.obb");
	}

	/// <summary>Starts the download of missing expansion files: none are missing here.</summary>
	public static void FetchOBB()
	{
	}
}
