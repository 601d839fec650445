// Stand-in for the Android plug-in that asks the device whether another app is installed. There is
// no device here: no other app is installed.
using UnityEngine;

public static class CustomUrlSchemeAndroid
{
	/// <summary>
	/// パッケージがインストールされているか
	/// </summary>
	public static bool IsPackageInstalled(string packageName)
	{
		Debug.Log("IsPackageInstalled : " + packageName);
		return false;
	}
}
