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

	[Fact]
	public void ShopRefusesAFutureBirthMonthAsksAMinorForConsentAndBuysOnlyWhenTheStorePays()
	{
		using (TestGame game = MenuTests.ToMenu("08_ShopStoryTicket", null, "NormalPage/mypage_btn_shop"))
		{
			GameServer.User user = game.Server.Api.GetUser(Utiles.getUserID());
			int paid = user.paid_ticket, free = user.free_ticket;
			string dump = game.Host.Dump();
			Assert.Contains("_title \"ストーリーチケット10枚\"\n              _discription \"(10枚＋おまけ3枚)\"\n              _price \"¥ 1200\"", dump);

			// the last pack (10 and 3); a birth month in 2100 is refused
			Assert.Equal("", game.Host.Execute("tap button_obj(Clone)"));
			game.Host.Wait(1f);
			Assert.Contains("Text \"生年月登録\"", game.Host.Dump());
			Assert.Equal("", game.Host.Execute("drag UIDial(Clone)/Dial_Year/Dial 0 " + (2100 - 1900) * 57));
			game.Host.Wait(1f);
			Assert.Equal("", game.Host.Execute("tap CommonWindow(Clone)/Button/Button/OK"));
			game.Host.Wait(1f);
			dump = game.Host.Dump();
			Assert.Contains("Text \"生年月登録エラー\"", dump);
			Assert.Equal("", user.payment_birthday);
			game.Host.Execute("tap CommonWindow(Clone)/Button/Button/閉じる");
			game.Host.Wait(1f);

			// born in March 2010: the consent popup, then the store answers unpaid
			Assert.Equal("", game.Host.Execute("tap button_obj(Clone)"));
			game.Host.Wait(1f);
			game.Host.Execute("drag UIDial(Clone)/Dial_Year/Dial 0 " + (2010 - 1900) * 57);
			game.Host.Execute("drag UIDial(Clone)/Dial_Month/Dial 0 " + 2 * 57);
			game.Host.Wait(1f);
			Assert.Equal("", game.Host.Execute("tap CommonWindow(Clone)/Button/Button/OK"));
			game.Host.Wait(1f);
			Assert.Equal("201003", user.payment_birthday);
			dump = game.Host.Dump();
			Assert.Contains("Text \"未成年者様ご確認\"", dump);
			Assert.Equal("", game.Host.Execute("tap CommonWindow(Clone)/Button/Button/OK"));
			game.Host.Wait(1f);
			dump = game.Host.Dump();
			Assert.Contains("Text \"購入キャンセル\"", dump);
			Assert.Equal(paid, user.paid_ticket);
			game.Host.Execute("tap CommonWindow(Clone)/Button/Button/閉じる");
			game.Host.Wait(1f);

			// the test's own call makes the store pay: the same purchase grants 10 and 3
			try
			{
				StoreBilling.AnswerPaid(true);
				Assert.Equal("", game.Host.Execute("tap button_obj(Clone)"));
				game.Host.Wait(1f);
				Assert.Equal("", game.Host.Execute("tap CommonWindow(Clone)/Button/Button/OK"));
				game.Host.Wait(2f);
			}
			finally
			{
				StoreBilling.AnswerPaid(false);
			}
			Assert.Equal(paid + 10, user.paid_ticket);
			Assert.Equal(free + 3, user.free_ticket);
			dump = game.Host.Dump();
			Assert.Contains("Text \"購入完了\"", dump);
			Assert.Contains("TxtCount \"" + (paid + free) + "→" + (paid + free + 13) + "\"", dump);
		}
	}

	[Fact]
	public void AShopPurchaseTheServerCannotTakeShowsTheErrorAndKeepsTheOrder()
	{
		using (TestGame game = MenuTests.ToMenu("08_ShopStoryTicket", u => u.payment_birthday = "199001", "NormalPage/mypage_btn_shop"))
		{
			game.Server.Dispose();
			try
			{
				StoreBilling.AnswerPaid(true);
				Assert.Equal("", game.Host.Execute("tap button_obj(Clone)"));
				game.Host.Wait(3f);
			}
			finally
			{
				StoreBilling.AnswerPaid(false);
			}
			Assert.Contains("Text \"購入エラー\"", game.Host.Dump());
			Assert.True(CHash.isExistKey(chash_key.PURCHASE_DATA));
		}
	}
}
