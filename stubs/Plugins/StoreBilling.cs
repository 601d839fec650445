// Stand-in for the app store's billing service (the platform's in-app purchase API), which is not
// rebuilt. It connects, sells whatever product ids it is asked about, and answers every purchase
// unpaid: the purchase comes back cancelled. Only a test's own call to AnswerPaid makes it pay;
// then it hands back a receipt with a new order id for the product.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class StoreBilling
{
	public enum PurchaseState
	{
		Purchased,
		Cancelled,
	}

	/// <summary>A paid purchase as the store reports it.</summary>
	public class Receipt
	{
		public string order_id;
		public string product_id;
	}

	static bool answersPaid;

	/// <summary>Whether this device has the billing service at all.</summary>
	public static bool IsSupported
	{
		get { return true; }
	}

	/// <summary>For tests only: makes the store charge and pay (true) or cancel (false, the default).</summary>
	public static void AnswerPaid(bool paid)
	{
		answersPaid = paid;
	}

	public static void Connect(Action<bool> onConnected)
	{
		Debug.Log("[StoreBilling] connect");
		onConnected(true);
	}

	/// <summary>Answers with the product ids the store sells, of those asked about.</summary>
	public static void QueryProducts(IEnumerable<string> productIds, Action<List<string>> onResult)
	{
		List<string> sold = new List<string>();
		foreach (string id in productIds)
		{
			if (!string.IsNullOrEmpty(id) && !sold.Contains(id)) sold.Add(id);
		}
		onResult(sold);
	}

	public static void Purchase(string productId, Action<PurchaseState, Receipt> onResult)
	{
		if (!answersPaid)
		{
			Debug.Log("[StoreBilling] purchase " + productId + " cancelled");
			onResult(PurchaseState.Cancelled, null);
			return;
		}
		Receipt receipt = new Receipt { order_id = "ORDER." + Guid.NewGuid().ToString("N"), product_id = productId };
		Debug.Log("[StoreBilling] purchase " + productId + " paid, order " + receipt.order_id);
		onResult(PurchaseState.Purchased, receipt);
	}
}
