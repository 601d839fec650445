using System.Collections.Generic;
using com.adjust.sdk;
using Xunit;

// What AdjustManager and PartytrackManager hand to the analytics SDKs, read back from the stand-ins.
public class AnalyticsTests
{
	[Fact]
	public void AdjustEventsCarryPairedParametersAndPurchasesTheirRevenueEvenInToolMode()
	{
		AdjustManager.Init();
		// the stand-in keeps only the last hundred events, which the suite's earlier boots may have filled; a check-mode
		// boot before leaves its flags set
		lock (Adjust.Tracked) Adjust.Tracked.Clear();
		Utiles.ScriptCheck = Utiles.StillCheck = false;
		int before = Adjust.Tracked.Count;
		AdjustManager.SendAdjustCallBackEvent(AdjustManager.eSendEvent.title_start, new List<string> { "user" }, new List<string> { "42" });
		AdjustEvent sent = Adjust.Tracked[Adjust.Tracked.Count - 1];
		Assert.Equal("ihg4ni", sent.eventToken);
		Assert.Equal(new KeyValuePair<string, string>("user", "42"), Assert.Single(sent.callbackParameters));

		// Unequal lists and an unknown product send nothing.
		AdjustManager.SendAdjustCallBackEvent(AdjustManager.eSendEvent.title_end, new List<string> { "a", "b" }, new List<string> { "1" });
		AdjustManager.SendAdjustBuyEvent(new CIMstStore { id = 1, price = 120 }, "t0");
		Assert.Equal(before + 1, Adjust.Tracked.Count);

		Utiles.StillCheck = true;
		try
		{
			AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.banner);
			AdjustManager.SendAdjustBuyEvent(new CIMstStore { id = 20202, price = 480, product_id = "ticket_b" }, "t1");
		}
		finally { Utiles.StillCheck = false; }
		sent = Adjust.Tracked[Adjust.Tracked.Count - 1];
		Assert.Equal(before + 2, Adjust.Tracked.Count);
		Assert.Equal("f17xb0", sent.eventToken);
		Assert.Equal(480d, sent.revenue);
		Assert.Equal("JPY", sent.currency);
		Assert.Equal("t1", sent.transactionId);
	}

	[Fact]
	public void PartytrackEventsTakeKeyValuePairsAndAnOddListSendsNothing()
	{
		lock (Partytrack.Sent) Partytrack.Sent.Clear();
		Utiles.ScriptCheck = Utiles.StillCheck = false;
		int before = Partytrack.Sent.Count;
		PartytrackManager.SendEvent(7, new object[] { "chara", 3, "route", "A" });
		PartytrackManager.SendEvent(8, new object[] { "chara", 3, "route" });
		PartytrackManager.SendEvent(9);
		PartytrackManager.SendPayment("ticket", 2, 240.0, PartytrackManager.ePaymentCode.JPY);
		Assert.Equal(new[] { "event 7 chara=3 route=A", "event 9", "payment ticket x2 240 JPY" }, Partytrack.Sent.GetRange(before, Partytrack.Sent.Count - before));
	}
}
