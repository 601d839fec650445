using Xunit;

/// <summary>
/// The story-ticket shop's purchases through PurchaseManager over the billing stand-in and the server
/// stand-in: the store answers unpaid unless the test sets it to pay, and an order the server did not
/// take stays in PURCHASE_DATA (the title sends it again, LaunchTests).
/// </summary>
public class PurchaseTests
{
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
			Assert.Contains("Text \"生年月登録\"", game.Tap("button_obj(Clone)"));
			Assert.Equal("", game.Host.Execute("drag UIDial(Clone)/Dial_Year/Dial 0 " + (2100 - 1900) * 57));
			game.Host.Wait(1f);
			dump = game.Tap("CommonWindow(Clone)/Button/Button/OK");
			Assert.Contains("Text \"生年月登録エラー\"", dump);
			Assert.Equal("", user.payment_birthday);
			game.Tap("CommonWindow(Clone)/Button/Button/閉じる");

			// born in March 2010: the consent popup, then the store answers unpaid
			game.Tap("button_obj(Clone)");
			game.Host.Execute("drag UIDial(Clone)/Dial_Year/Dial 0 " + (2010 - 1900) * 57);
			game.Host.Execute("drag UIDial(Clone)/Dial_Month/Dial 0 " + 2 * 57);
			game.Host.Wait(1f);
			game.Tap("CommonWindow(Clone)/Button/Button/OK");
			Assert.Equal("201003", user.payment_birthday);
			dump = game.Host.Dump();
			Assert.Contains("Text \"未成年者様ご確認\"", dump);
			dump = game.Tap("CommonWindow(Clone)/Button/Button/OK");
			Assert.Contains("Text \"購入キャンセル\"", dump);
			Assert.Equal(paid, user.paid_ticket);
			game.Tap("CommonWindow(Clone)/Button/Button/閉じる");

			// the test's own call makes the store pay: the same purchase grants 10 and 3
			try
			{
				StoreBilling.AnswerPaid(true);
				game.Tap("button_obj(Clone)");
				game.Tap("CommonWindow(Clone)/Button/Button/OK", 2f);
			}
			finally
			{
				StoreBilling.AnswerPaid(false);
			}
			Assert.Equal(paid + 10, user.paid_ticket);
			Assert.Equal(free + 3, user.free_ticket);
			Assert.False(CHash.isExistKey(chash_key.PURCHASE_DATA));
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
				game.Tap("button_obj(Clone)", 3f);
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
