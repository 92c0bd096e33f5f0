// Stand-in for the GooglePlayDownloader plug-in: the device's expansion-file (OBB) service.
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The main expansion file is the file named by the setting NORLERA_OBB_PATH (an environment variable);
/// its folder is the expansion folder. Without the setting there is no expansion storage (null).
/// Nothing can be downloaded on this machine: FetchOBB only reports that.
/// </summary>
public static class GooglePlayDownloader
{
	public const string ObbPathSetting = "NORLERA_OBB_PATH";

	static string MainFile()
	{
		string path = Environment.GetEnvironmentVariable(ObbPathSetting);
		return string.IsNullOrEmpty(path) ? null : Path.GetFullPath(path);
	}

	public static string GetExpansionFilePath()
	{
		string main = MainFile();
		return main == null ? null : Path.GetDirectoryName(main);
	}

	/// <summary>The main expansion file in expansionFilePath, or null when it is not there.</summary>
	public static string GetMainOBBPath(string expansionFilePath)
	{
		string main = MainFile();
		if (main == null || expansionFilePath == null || !File.Exists(main))
			return null;
		char sep = Path.DirectorySeparatorChar;
		return Path.GetFullPath(expansionFilePath).TrimEnd(sep) == Path.GetDirectoryName(main).TrimEnd(sep) ? main : null;
	}

	public static void FetchOBB()
	{
		Debug.Log("GooglePlayDownloader: no download service here; waiting for " + (MainFile() ?? "an expansion file"));
	}
}
