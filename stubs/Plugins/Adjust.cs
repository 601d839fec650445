// Stand-in for the Adjust SDK (com.adjust.sdk), an analytics service: it only logs each event it is
// given and keeps the last ones in Adjust.Tracked. No attribution ever arrives.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
	public enum AdjustEnvironment { Production }
	public enum AdjustLogLevel { Info }

	public class AdjustConfig
	{
		public string appToken;
		public AdjustEnvironment environment;
		public AdjustLogLevel logLevel = AdjustLogLevel.Info;
		public bool eventBufferingEnabled;
		public Action<AdjustAttribution> attributionChangedDelegate;

		public AdjustConfig(string appToken, AdjustEnvironment environment)
		{
			this.appToken = appToken;
			this.environment = environment;
		}

		public void setLogLevel(AdjustLogLevel logLevel) { this.logLevel = logLevel; }

		/// <summary>
		/// The delegate is stored but never called in this stub, and sceneName is ignored; the real
		/// SDK calls it when attribution data arrives.
		/// </summary>
		public void setAttributionChangedDelegate(Action<AdjustAttribution> attributionChangedDelegate, string sceneName = "Adjust")
		{
			this.attributionChangedDelegate = attributionChangedDelegate;
		}
	}

	public class AdjustEvent
	{
		public string eventToken;
		public double? revenue;
		public string currency;
		public string transactionId;
		public readonly List<KeyValuePair<string, string>> callbackParameters = new List<KeyValuePair<string, string>>();

		public AdjustEvent(string eventToken) { this.eventToken = eventToken; }

		public void addCallbackParameter(string key, string value) { callbackParameters.Add(new KeyValuePair<string, string>(key, value)); }

		public void setRevenue(double amount, string currency)
		{
			revenue = amount;
			this.currency = currency;
		}

		public void setTransactionId(string transactionId) { this.transactionId = transactionId; }
	}

	public class AdjustAttribution
	{
		public string trackerToken;
		public string trackerName;
		public string network;
		public string campaign;
		public string adgroup;
		public string creative;
	}

	public static class Adjust
	{
		const int Kept = 100;
		/// <summary>The last events tracked, oldest first.</summary>
		public static readonly List<AdjustEvent> Tracked = new List<AdjustEvent>();

		/// <summary>
		/// This stub only logs the token and environment, while the real SDK starts tracking
		/// sessions with Adjust's servers.
		/// </summary>
		public static void start(AdjustConfig config)
		{
			UnityEngine.Debug.Log("[Adjust] start " + config.appToken + " (" + config.environment + ")");
		}

		/// <summary>
		/// This stub sends nothing; the real SDK sends the event to Adjust's servers.
		/// </summary>
		public static void trackEvent(AdjustEvent adjustEvent)
		{
			string line = "[Adjust] event " + adjustEvent.eventToken;
			foreach (KeyValuePair<string, string> p in adjustEvent.callbackParameters) line += " " + p.Key + "=" + p.Value;
			if (adjustEvent.revenue != null) line += " revenue " + adjustEvent.revenue + " " + adjustEvent.currency;
			if (adjustEvent.transactionId != null) line += " transaction " + adjustEvent.transactionId;
			UnityEngine.Debug.Log(line);
			lock (Tracked)
			{
				Tracked.Add(adjustEvent);
				if (Tracked.Count > Kept) Tracked.RemoveAt(0);
			}
		}
	}
}
