// Stand-in for the lzip native plug-in's zip extraction: decompress_File hands on to
// System.IO.Compression.
using System;
using System.IO;
using System.IO.Compression;
using UnityEngine;

public static class lzip
{
	/// <summary>Extracts every entry of the zip into outPath, replacing files that are there. Returns 1 and sets errorCode to 0 when done; on failure returns -1 and sets errorCode to -1, logging nothing for a missing archive.</summary>
	public static int decompress_File(string zipArchive, string outPath, ref int errorCode)
	{
		try
		{
			ZipFile.ExtractToDirectory(zipArchive, outPath, true);
			errorCode = 0;
			return 1;
		}
		catch (Exception e) when (e is IOException || e is InvalidDataException || e is UnauthorizedAccessException)
		{
			if (!(e is FileNotFoundException)) Debug.LogError("lzip: " + zipArchive + ": " + e.Message);
			errorCode = -1;
			return -1;
		}
	}
}
