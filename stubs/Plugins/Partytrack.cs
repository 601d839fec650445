// Stand-in for the Party Track SDK, an analytics service: it only logs each event and payment it is
// given and keeps the last ones in Partytrack.Sent.
using System.Collections.Generic;
using UnityEngine;

public static class Partytrack
{
	const int Kept = 100;
	/// <summary>The last events and payments sent, oldest first, as they were logged.</summary>
	public static readonly List<string> Sent = new List<string>();
	static readonly List<string> customParameters = new List<string>();

	public static void start(int appId, string appKey)
	{
		Debug.Log("[Partytrack] start " + appId);
	}

	/// <summary>Attaches a parameter to the next event sent.</summary>
	public static void setCustomEventParameter(string name, string value)
	{
		customParameters.Add(name + "=" + value);
	}

	public static void sendEvent(int eventId)
	{
		string line = "event " + eventId;
		if (customParameters.Count > 0) line += " " + string.Join(" ", customParameters);
		customParameters.Clear();
		Keep(line);
	}

	public static void sendPayment(string itemName, int itemNum, string currency, double itemPrice)
	{
		Keep("payment " + itemName + " x" + itemNum + " " + itemPrice + " " + currency);
	}

	static void Keep(string line)
	{
		Debug.Log("[Partytrack] " + line);
		lock (Sent)
		{
			Sent.Add(line);
			if (Sent.Count > Kept) Sent.RemoveAt(0);
		}
	}
}
