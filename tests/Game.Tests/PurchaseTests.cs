using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// PurchaseManager over the billing stand-in and the server stand-in: the store answers unpaid
/// unless the test sets it to pay, a paid order is granted once, and an order the server did not
/// get stays in PURCHASE_DATA until it is sent again.
/// </summary>
public class PurchaseTests
{
	sealed class Owner : MonoBehaviour { }

	static T Answer<T>(TestGame game, Action<Action<T>> call)
	{
		bool done = false;
		T value = default(T);
		call(v => { value = v; done = true; });
		Assert.True(game.WaitFor(() => done), "no answer");
		return value;
	}

	static PurchaseManager.ePurchaseResult Buy(TestGame game, CIMstStore store)
	{
		return Answer<PurchaseManager.ePurchaseResult>(game, cb => PurchaseManager.instance.Purchase(store, (type, message, item) => cb(type)));
	}

	/// <summary>A registered user with the store master, and the store set up as LogoScene does.</summary>
	static List<CIMstStore> Prepare(TestGame game)
	{
		MonoBehaviour owner = new GameObject("owner").AddComponent<Owner>();
		CUser user = new CUser();
		string key = Answer<string>(game, cb => user.getUserRegistKey(owner, cb));
		Assert.True(Answer<bool>(game, cb => user.userRegist(owner, key, cb)));
		Assert.True(Answer<bool>(game, cb => new CCommon().DownloadAllMaster(owner, new List<string> { "m_store.csv" }, (ok, message) => cb(ok))));
		PurchaseManager.instance.Setup();
		Assert.True(PurchaseManager.instance.IsReady || !PurchaseManager.instance.IsSupport);
		return Answer<List<CIMstStore>>(game, cb => PurchaseManager.instance.GetMasterData(cb));
	}

	[Fact]
	public void StoreCancelsUnlessTheTestPaysThenTheServerGrantsThePack()
	{
		using (TestGame game = new TestGame())
		{
			List<CIMstStore> stores = Prepare(game);
			Assert.Equal(3, stores.Count);
			CIMstStore pack = stores.Find(s => s.paid_value == 5);
			GameServer.User user = game.Server.Api.GetUser(Utiles.getUserID());
			int paid = user.paid_ticket, free = user.free_ticket;

			Assert.Equal(PurchaseManager.ePurchaseResult.Cancel, Buy(game, pack));
			Assert.Equal(paid, user.paid_ticket);
			Assert.Equal(free, user.free_ticket);
			Assert.False(CHash.isExistKey(chash_key.PURCHASE_DATA));

			try
			{
				StoreBilling.AnswerPaid(true);
				Assert.Equal(PurchaseManager.ePurchaseResult.Success, Buy(game, pack));
			}
			finally
			{
				StoreBilling.AnswerPaid(false);
			}
			Assert.Equal(paid + 5, user.paid_ticket);
			Assert.Equal(free + 1, user.free_ticket);
			Assert.Single(user.store_orders);
			Assert.False(CHash.isExistKey(chash_key.PURCHASE_DATA));
			// the client's own profile follows the server's answer
			CIUserProfile profile = Answer<CIUserProfile>(game, cb => new CUser().getUserProfile(new GameObject("o").AddComponent<Owner>(), cb));
			Assert.Equal(user.paid_ticket, profile.paid_ticket);
		}
	}

	[Fact]
	public void AnOrderTheServerMissedIsKeptAndGrantedOnceWhenResent()
	{
		using (TestGame game = new TestGame())
		{
			CIMstStore pack = Prepare(game).Find(s => s.paid_value == 10);
			string userId = Utiles.getUserID();
			int paid = game.Server.Api.GetUser(userId).paid_ticket;
			int port = new Uri(game.Server.Url).Port;
			game.Server.Dispose();
			GameServer.Server again = null;
			try
			{
				StoreBilling.AnswerPaid(true);
				Assert.Equal(PurchaseManager.ePurchaseResult.Error, Buy(game, pack));
				StoreBilling.AnswerPaid(false);
				Assert.True(CHash.isExistKey(chash_key.PURCHASE_DATA));

				// the same server comes back; the resend grants the order and empties the list
				string order = (string)LitJson.JsonMapper.ToObject(CHash.Get<string>(chash_key.PURCHASE_DATA))[0]["order_id"];
				again = GameServer.Server.Start(System.IO.Path.Combine(game.Folder, "server"), port);
				Answer<bool>(game, cb => PurchaseManager.instance.SendUnsentBuyData(() => cb(true)));
				Assert.Equal(paid + 10, again.Api.GetUser(userId).paid_ticket);
				Assert.False(CHash.isExistKey(chash_key.PURCHASE_DATA));
				// an order sent again (its answer lost on the way) is not granted twice
				MonoBehaviour owner = new GameObject("owner").AddComponent<Owner>();
				Assert.True(Answer<bool>(game, cb => new CShop().buyAppStoreItem(owner, pack.id, pack.product_id, order, cb)));
				Assert.Equal(paid + 10, again.Api.GetUser(userId).paid_ticket);
			}
			finally
			{
				StoreBilling.AnswerPaid(false);
				if (again != null) again.Dispose();
			}
		}
	}
}
