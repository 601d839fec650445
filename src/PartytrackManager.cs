/*
 * Static wrapper over the Partytrack SDK. Init starts tracking with the id and key pair chosen by
 * the debug flag and the platform. The send methods forward payments and events with optional
 * custom parameters. Every call returns without doing anything while either tool-check flag in
 * Utiles is set.
 */
using UnityEngine;

public static class PartytrackManager
{
	public enum ePaymentCode
	{
		JPY = 0,
	}

	public static int GooglePartytrack_appId = 0;
	public static string GooglePartytrack_appKey = "YOUR_GOOGLE_PARTYTRACK_APP_KEY";

	public static int RakutenPartytrack_appId = 0;
	public static string RakutenPartytrack_appKey = "YOUR_RAKUTEN_PARTYTRACK_APP_KEY";

	public static int TestGooglePartytrack_appId = 0;
	public static string TestGooglePartytrack_appKey = "YOUR_TEST_GOOGLE_PARTYTRACK_APP_KEY";

	public static int TestRakutenPartytrack_appId = 0;
	public static string TestRakutenPartytrack_appKey = "YOUR_TEST_RAKUTEN_PARTYTRACK_APP_KEY";

	/// <summary>
	/// 初期化
	/// </summary>
	public static void Init()
	{
		if (ChkToolMode ()) {
			return;
		}

		// Debug builds use the test pairs; a platform that is neither GOOGLE nor RAKUTEN gets no
		// start call.
		if (Utiles.debug == true) {

			if (Utiles.getPlatformType () == platform.GOOGLE) {
				Partytrack.start (TestGooglePartytrack_appId, TestGooglePartytrack_appKey);
			} else if (Utiles.getPlatformType () == platform.RAKUTEN) {
				Partytrack.start (TestRakutenPartytrack_appId, TestRakutenPartytrack_appKey);
			}

		} else {

			if (Utiles.getPlatformType () == platform.GOOGLE) {
				Partytrack.start (GooglePartytrack_appId, GooglePartytrack_appKey);
			} else if (Utiles.getPlatformType () == platform.RAKUTEN) {
				Partytrack.start (RakutenPartytrack_appId, RakutenPartytrack_appKey);
			}
		}
	}

	/// <summary>
	/// 支払い情報送信
	/// </summary>
	public static void SendPayment (string item_name, int item_num, double item_price, ePaymentCode code)
	{
		if (ChkToolMode ()) {
			return;
		}

		// The enum member's name is sent as the currency string, for example "JPY"; note that
		// price and code swap places relative to this method's parameters.
		Partytrack.sendPayment(item_name, item_num, code.ToString(), item_price);
	}


	/// <summary>
	/// イベント情報を送信.
	/// </summary>
	/// <param name="eventId">Event identifier.</param>
	public static void SendEvent(int eventId)
	{
		if (ChkToolMode ()) {
			return;
		}

		Partytrack.sendEvent (eventId);
	}

	public static void SendEvent(int eventId, string customName, string customValue)
	{
		if (ChkToolMode ()) {
			return;
		}

		Partytrack.setCustomEventParameter(customName, customValue);
		Partytrack.sendEvent (eventId);
	}

	public static void SendEvent(int eventId, object[] hash)
	{
		if (ChkToolMode ()) {
			return;
		}

		// Entries alternate key, value, key, value; an odd length sends nothing at all. For
		// example, {"stage", 3} sets stage to 3 and then sends the event.
		if (hash.Length % 2 != 0) {
			return;
		}

		// The index advances twice per pair, once by the loop and once by ++i when the value is
		// read.
		for (int i = 0; i < hash.Length; ++i) {
			string key = hash[i].ToString();
			string val = hash[++i].ToString();
			Debug.Log ("SendData: " + key + " [" + val + "]");
			Partytrack.setCustomEventParameter(key, val);
		}

		Partytrack.sendEvent (eventId);
	}

	static bool ChkToolMode()
	{
		if (Utiles.StillCheck || Utiles.ScriptCheck) {
			return true;
		}

		return false;
	}
}
