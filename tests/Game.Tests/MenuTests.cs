/*
 * Tests for the menus reached from MyPage and for the title's other buttons, each driving the game
 * through the Player's tap, drag and type commands and then checking the dump and the server's
 * user record. ToMenu is the common start: it takes a returning player to MyPage, edits the
 * server's user object directly, has the client download the profile again so the edit is seen,
 * then taps its way into the wanted scene. The server record it returns is the live object, so
 * later asserts see changes without fetching again. Tests that need the title or a transfer build
 * their own TestGame instead. The caller owns the returned game and disposes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu scenes reached from MyPage (item list, present box, album, story-ticket shop, character
/// switch), support and help, and the title's other buttons, each driven with the Player's commands.
/// </summary>
public class MenuTests
{
	/// <summary>A returning player on MyPage (the server's state set up first and downloaded again), who taps the
	/// given paths and reaches the named scene.</summary>
	internal static TestGame ToMenu(string scene, Action<GameServer.User> setup, params string[] taps)
	{
		// The game is returned without disposal, so callers wrap it in a using block.
		TestGame game = new TestGame();
		game.ToMyPage();
		if (setup != null)
		{
			// The setup edits the live server record; downloadUserProfile then pulls it into the
			// client, and Answer hands back the callback's bool, which must be true.
			setup(game.Server.Api.GetUser(Utiles.getUserID()));
			Assert.True(game.Answer<bool>((owner, cb) => new CCommon().downloadUserProfile(owner, cb)));
		}
		// A pause before tapping so MyPage is ready. Each tap then waits half a second, and two
		// seconds after the scene loads let it finish building before the test dumps it.
		game.Host.Wait(1f);
		foreach (string tap in taps) game.Tap(tap, 0.5f);
		game.Scene(scene);
		game.Host.Wait(2f);
		return game;
	}

	[Fact]
	public void ItemListShowsTheTicketRowAndUsingTicketsThroughTheDialRecoversStoryVitality()
	{
		// Vitality 2 with its update time set to now, so no recovery happens before the dial is
		// checked.
		using (TestGame game = ToMenu("07_Item", u => { u.items[1] = 2; u.story_vitality = 2; u.story_vitality_update = DateTimeOffset.Now.ToUnixTimeSeconds(); }, "NormalPage/mypage_btn_item"))
		{
			string dump = game.Host.Dump();
			// The newlines and indentation tie each item name to the count in its own row. The
			// returning player holds 3 free tickets here.
			Assert.Contains("Txt_ItemName \"ラブ度アップ\"\n                HaveNumBase\n                  HaveNum \"2\"", dump);
			Assert.Contains("Txt_ItemName \"ストーリーチケット\"\n                HaveNumBase\n                  HaveNum \"3\"", dump);

			// the ticket row is last (ids ascending); the dial offers 1 to 5 - 2 vitality = 3
			dump = game.Tap("ItemListPrefab(Clone)/Btn_Use");
			Assert.Contains("Text \"アイテム使用確認\"", dump);
			Assert.Contains("Txt_Dial(Clone) \"3\"", dump);
			Assert.DoesNotContain("Txt_Dial(Clone) \"4\"", dump);
			// two of them picked on the dial
			Assert.Equal("", game.Host.Execute("drag UseTicketWindow(Clone)(Clone)/Content/Dial/Dial -60 0"));
			game.Host.Wait(1f);
			game.Tap("CommonWindow(Clone)/Button/Button/使用する");
			GameServer.User user = game.Server.Api.GetUser(Utiles.getUserID());
			// Using 2 of the 3 tickets leaves 1 and raises vitality from 2 to 4.
			Assert.Equal(1, user.free_ticket);
			Assert.Equal(4, user.story_vitality);
			dump = game.Host.Dump();
			Assert.Contains("Text \"アイテム使用結果\"", dump);
			Assert.Contains("_num \"3→1枚\"", dump);
			Assert.Contains("HaveNum \"1\"", dump);

			game.Tap("CommonWindow(Clone)/Button/Button/閉じる");
			Assert.DoesNotContain("CommonWindow(Clone)", game.Host.Dump());
			// The back button returns to MyPage.
			Assert.Equal("", game.Host.Execute("tap ScrollBase/Btn_Back"));
			game.Scene("02_MyPage");
		}
	}

	[Fact]
	public void AnEmptyItemListSaysSo()
	{
		// With no tickets and no items the list shows only its empty message.
		using (TestGame game = ToMenu("07_Item", u => u.free_ticket = 0, "NormalPage/mypage_btn_item"))
			Assert.Contains("NoItemBase\n            Text \"所持している\\nアイテムはありません。\"", game.Host.Dump());
	}

	[Fact]
	public void ATalkItemAndALoveItemAreUsedOnThePartner()
	{
		// items[2] is the talk item and items[1] the love item; free tickets are set to 0 so no
		// ticket row is listed.
		using (TestGame game = ToMenu("07_Item", u => { u.items[1] = 3; u.items[2] = 1; u.free_ticket = 0; u.story_vitality = 2; u.story_vitality_update = DateTimeOffset.Now.ToUnixTimeSeconds(); }, "NormalPage/mypage_btn_item"))
		{
			// the last row first (the talk item), then, with it used up, the love item: one each, each reaching its result
			for (int i = 0; i < 2; i++)
			{
				// Each pass uses the row its Btn_Use path finds; after the talk item is used up,
				// that row is the love item.
				game.Tap("ItemListPrefab(Clone)/Btn_Use");
				Assert.Contains("Text \"アイテム使用結果\"", game.Tap("CommonWindow(Clone)/Button/Button/使用する"));
				game.Tap("CommonWindow(Clone)/Button/Button/OK");
			}
			GameServer.User user = game.Server.Api.GetUser(Utiles.getUserID());
			Assert.Equal(0, user.items[2]);
			// The talk item adds a point to the partner's own talk entry, and the love item adds 1
			// favorability, leaving items[1] at 2.
			Assert.Equal(1, user.talk_points.Find(t => t.main_character_id == user.main_character_id && t.character_id == user.main_character_id).talk_point);
			Assert.Equal(2, user.items[1]);
			Assert.Equal(1, user.characters.Find(c => c.id == user.main_character_id).favorability);
			Assert.Contains("Txt_ItemName \"ラブ度アップ\"\n                HaveNumBase\n                  HaveNum \"2\"", game.Host.Dump());
			Assert.Equal("", game.Host.Execute("tap ScrollBase/Btn_Back"));
			game.Scene("02_MyPage");
			game.Host.Wait(2f);
			// 1 of the 100 that a happy ending needs
			Assert.Contains("LoveGauge [slider 0.0075]", game.Host.Dump());
		}
	}

	/// <summary>
	/// Each present takes the next uid from the user's counter, so uids stay unique, and its
	/// contents text is derived from the title.
	/// </summary>
	static void AddPresent(GameServer.User u, int type, int id, int value, string title)
	{
		u.presents.Add(new GameServer.Present { uid = u.next_present_uid++, type = type, id = id, value = value, title = title, contents = title + "です。", create_time = "2026-12-01 10:00:00", update_time = "2026-12-01 10:00:00" });
	}

	[Fact]
	public void PresentBoxReceivesOneThenAllButTheMessageAndMovesThemToTheReadTab()
	{
		// These two presents join a login bonus already in the box, which makes the count 3.
		using (TestGame game = ToMenu("14_Present", u =>
		{
			AddPresent(u, GameServer.Api.ITEM, 1, 2, "アイテムのプレゼント");
			AddPresent(u, GameServer.Api.EXCHANGE_LOG, 0, 0, "運営からのお知らせ");
		}, "NormalPage/PresentButton"))
		{
			GameServer.User user = game.Server.Api.GetUser(Utiles.getUserID());
			int tickets = user.free_ticket;
			string dump = game.Host.Dump();
			Assert.Contains("_item_num_text \"3/200\"", dump);
			Assert.Contains("_name \"ログインボーナス\"", dump);
			// each shown by what it is, as the client names its icon type
			Assert.Contains("_present_name \"ストーリーチケット×1\"", dump);

			// the login bonus (the first present) alone
			dump = game.Tap("Present0/_button");
			// a present without an icon (not coins or pieces) is shown as a message
			Assert.Contains("Text \"メッセージ\"", dump);
			Assert.Contains("_pop_up_text0 \"ログインボーナス\"", dump);
			// The user is the live server record, so receiving the bonus is visible here without
			// fetching.
			Assert.Equal(tickets + 1, user.free_ticket);
			Assert.Contains("_item_num_text \"2/200\"", game.Tap("CommonWindow(Clone)/Button/Button/OK", 2f));

			// all the rest: the item is received, the message stays
			dump = game.Tap("MessageBox/_all_get_button");
			// Receiving all takes the item and leaves the message, which has to be received by
			// itself.
			Assert.Contains("プレゼントを受け取りました。\\n※メッセージは一括で受け取れません。", dump);
			Assert.Equal(2, user.items[1]);
			Assert.Equal(1, user.presents.FindAll(p => p.status == 1).Count);
			Assert.Contains("_item_num_text \"1/200\"", game.Tap("CommonWindow(Clone)/Button/Button/OK", 2f));

			// The read tab now lists the two presents received.
			Assert.Equal("", game.Host.Execute("tap MessageBox/_button0"));
			dump = game.Host.Dump();
			Assert.Contains("_item_num_text \"2/200\"", dump);
		}
	}

	[Fact]
	public void APresentThatWouldOverfillTheBoxIsNotReceived()
	{
		using (TestGame game = ToMenu("14_Present", u =>
		{
			// Holding MAX_ITEM, one more of that item cannot be received.
			u.items[1] = GameServer.Api.MAX_ITEM;
			AddPresent(u, GameServer.Api.ITEM, 1, 1, "アイテムのプレゼント");
		}, "NormalPage/PresentButton"))
		{
			// Present1 is the item present, since the login bonus is Present0.
			Assert.Contains("\\n※BOXが一杯のため、プレゼントが\\n　受け取れませんでした。", game.Tap("Present1/_button"));
			// A refused present keeps its status 1 on the server.
			Assert.Equal(1, game.Server.Api.GetUser(Utiles.getUserID()).presents.Find(p => p.id == 1).status);
			Assert.Contains("_item_num_text \"2/200\"", game.Tap("CommonWindow(Clone)/Button/Button/OK"));

			// receiving all: the login bonus's ticket arrives, the item does not; the popup lists just the ticket
			string dump = game.Tap("MessageBox/_all_get_button");
			Assert.Contains("プレゼントを受け取りました。\\n※BOXが一杯のため、一部のプレゼントが\\n　受け取れませんでした。", dump);
			// Count totals occurrences in the dump, so the popup must hold exactly one received
			// entry.
			Assert.Equal(1, TestGame.Count(dump, "_allGetItem(Clone)"));
			Assert.Contains("_allGetItem(Clone)\n                _name \"ログインボーナス\"", dump);
		}
	}

	[Fact]
	public void AlbumShowsThePartnersPageOpensTheUnlockedStillAndReplaysTheUnlockedEndingOnly()
	{
		using (TestGame game = ToMenu("06_Album", u =>
		{
			// One story id and one still id are unlocked for the partner's page.
			u.albums.Add(new GameServer.Album { type = GameServer.Api.ALBUM_STORY, id = 110009901 });
			u.albums.Add(new GameServer.Album { type = GameServer.Api.ALBUM_STILL, id = 2610003 });
		}, "UIHeader/TopMenu", "UIGrobalMenu(Clone)/OverBtn/menu_btn_album"))
		{
			// the partner's page is shown: its happy ending is unlocked, its normal ending locked
			string dump = game.Host.Dump();
			Assert.Contains("_page_obj0(Clone)\n            _icon [button]\n            Page", dump);
			Assert.Contains("_ne_button [button] <_ne_button_off>", dump);
			Assert.DoesNotContain("_he_button_off", dump);
			// Selecting page 2 switches the icons; then page 0 is selected again for the steps
			// below.
			Assert.Equal("", game.Host.Execute("tap _page_obj2(Clone)/_icon"));
			dump = game.Host.Dump();
			Assert.Contains("_page_obj0(Clone)\n            _icon [button] <_icon_off>\n", dump);
			Assert.Contains("_page_obj2(Clone)\n            _icon [button] <_icon_on>\n            Page", dump);
			Assert.Equal("", game.Host.Execute("tap _page_obj0(Clone)/_icon"));

			// the still, full screen, and closed
			dump = game.Tap("_page_obj0(Clone)/Page/_still_view", 2f);
			Assert.Contains("_title \"桐生蒼 ハッピーエンド\"", dump);
			Assert.Equal("", game.Host.Execute("tap _still_view(Clone)/_close_btn"));
			Assert.DoesNotContain("_still_view(Clone)", game.Host.Dump());

			// a locked ending does nothing; the unlocked one is replayed
			game.Tap("_page_obj0(Clone)/Page/_ne_button", 2f);
			Assert.Equal("06_Album", game.Host.SceneName());
			Assert.Equal("", game.Host.Execute("tap _page_obj0(Clone)/Page/_he_button"));
			game.Scene("04_Story");
			// A story started from the album runs with the episode manager's album mode on.
			Assert.True(Core.Base.MonoSingleton<EpisodeManager>.instance.IsAlbumMode);
		}
	}

	[Fact]
	public void SwitchingPartnersTurnsTheCarouselAndResetsTheRouteTheOldPartnerBegan()
	{
		// The first character's route is begun so the switch can be seen resetting it.
		using (TestGame game = ToMenu("17_SwitchChara", u => { u.characters[0].story_status = 1; u.characters[0].story_progress = 3; }, "NormalPage/mypage_btn_select"))
		{
			// right to the third, left back to the first and, by a flick, on to the second; the front plate follows
			string[] plates = { "info03", "info01", "info02" };
			string[] moves = { "tap CharacterSelectManager/Right", "tap CharacterSelectManager/Left", "drag CharacterSelectManager/_checker -100 0" };
			for (int i = 0; i < 3; i++)
			{
				Assert.Equal("", game.Host.Execute(moves[i]));
				game.Host.Wait(2f);
				Assert.Matches("_profile_obj\\n( +Plate. <[^>]+>\\n)* +Plate. <character_ichara_" + plates[i] + "_plate>\\n +_decide_button", game.Host.Dump());
			}

			Assert.Contains("Text \"キャラクターを変更しますか？\"", game.Tap("CharacterSelectManager/_decide_button"));
			Assert.Equal("", game.Host.Execute("tap CommonWindow(Clone)/Button/Button/OK"));
			game.Scene("02_MyPage");
			GameServer.User user = game.Server.Api.GetUser(Utiles.getUserID());
			// The second character becomes the partner, and the old partner's story status and
			// progress return to 0.
			Assert.Equal(2, user.main_character_id);
			Assert.Equal(0, user.characters[0].story_status);
			Assert.Equal(0, user.characters[0].story_progress);
		}
	}

	[Fact]
	public void SupportBrowsesTheHelpTreeBackAndCloseAndShowsThePaymentTextWithTheTicketBalance()
	{
		// Paid tickets are set to 7 so the payment text can show the balance: paid 7, free 3.
		using (TestGame game = ToMenu("02_MyPage", u => u.paid_ticket = 7, "UIHeader/TopMenu", "UIGrobalMenu(Clone)/UnderBtn/menu_btn_support"))
		{
			// The angle-bracketed path names a node by the image shown in the dump.
			Assert.Contains("HelpMassage \"データ引き継ぎ\"", game.Tap("<support_help>"));
			// a topic with children, one of them, back twice, and a topic without children, closed
			string dump = game.Tap("BtnHelp(Clone)/\"ストーリーについて\"");
			Assert.Contains("Text \"ストーリーについて\"", dump);
			Assert.Contains("HelpMassage \"ストーリーチケット\"", dump);
			Assert.Contains("毎朝5時に5枚まで回復します。", game.Tap("BtnHelp(Clone)/\"ストーリーチケット\""));
			// The first back returns from the topic to its parent list and the second leaves the
			// help tree, before a topic without children opens and is closed.
			Assert.Contains("HelpMassage \"ストーリーの読み方\"", game.Tap("CommonWindow(Clone)/Button/Button/戻る"));
			game.Tap("CommonWindow(Clone)/Button/Button/戻る");
			Assert.Contains("プレゼントBOXに届いたアイテムは", game.Tap("BtnHelp(Clone)/\"プレゼントについて\""));
			game.Tap("CommonWindow(Clone)/Button/Button/閉じる");
			Assert.DoesNotContain("CommonWindow(Clone)", game.Host.Dump());

			// Calls the menu handler directly to reopen support after the help window closed.
			AppManager.instance.menu_btn_support();
			game.Host.Wait(1f);
			dump = game.Tap("<support_shikinkessaihou>");
			Assert.Contains("Text \"資金決済法に基づく表示\"", dump);
			Assert.Contains("保有残高：有償 7 枚 / 無償 3 枚", dump);
		}
	}

	[Fact]
	public void ARichTextPopupsButtonsOpenTheSupportTextAndChangeTheScene()
	{
		using (TestGame game = ToMenu("02_MyPage", null))
		{
			// Built with LitJson: a text line and two buttons, one opening a support page by title
			// and one changing the scene.
			TextMessageData message = LitJson.JsonMapper.ToObject<TextMessageData>(
				"{\"spacing\":10,\"data\":[{\"type\":\"text\",\"value\":\"お知らせ\",\"textsize\":24}," +
				"{\"type\":\"button\",\"value\":\"利用規約を見る\",\"width\":300,\"height\":80,\"action\":{\"action_type\":\"OPEN_SUPPORT_TOP\",\"value1\":\"利用規約\"}}," +
				"{\"type\":\"button\",\"value\":\"アイテムへ\",\"width\":300,\"height\":80,\"action\":{\"action_type\":\"OPEN_SCENE\",\"value1\":\"07_Item\"}}]}");
			UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "お知らせ", message);
			game.Host.Wait(1f);
			string dump = game.Tap("\"利用規約を見る\"");
			Assert.Contains("Text \"利用規約\"", dump);
			// Only one common window remains, so the support page replaced the popup instead of
			// stacking on it.
			Assert.Equal(1, TestGame.Count(dump, "CommonWindow(Clone)"));

			UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "お知らせ", message);
			game.Host.Wait(1f);
			// The OPEN_SCENE button moves to the scene named in value1.
			Assert.Equal("", game.Host.Execute("tap \"アイテムへ\""));
			game.Scene("07_Item");
		}
	}

	[Fact]
	public void ATransferWithAWrongCodeGivesNothingAndWithTheRightCodeTheDeviceBecomesThatPlayer()
	{
		using (TestGame game = new TestGame())
		{
			// the player on the old device, who has published a code
			GameServer.Api api = game.Server.Api;
			// The old device registers through the API, then its record is edited directly to give
			// it a name, a partner and a transfer code.
			string key = (string)api.Call("getUserRegistKey", new System.Text.Json.Nodes.JsonObject { ["device_id"] = "old" })["regist_key"];
			string id = (string)api.Call("userRegist", new System.Text.Json.Nodes.JsonObject { ["regist_key"] = key, ["device_id"] = "old" })["user_id"];
			GameServer.User old = api.GetUser(id);
			old.last_name = "佐藤";
			old.first_name = "美咲";
			old.main_character_id = 2;
			old.migration_code = "ABCD2345";
			game.ToTitle();

			string[] codes = { "WRONG234", "ABCD2345" };
			// The wrong code comes first and must close without any popup; the right code then
			// shows a confirmation naming the old player.
			foreach (string code in codes)
			{
				game.Tap("01_Title/DataConvertShow");
				Assert.Equal("", game.Host.Execute("type ConvertCordSet(Clone)/InputUserID " + id));
				Assert.Equal("", game.Host.Execute("type ConvertCordSet(Clone)/InputConvertCord " + code));
				game.Tap("CommonWindow(Clone)/Button/Button/OK", 2f);
				if (code == codes[0]) Assert.DoesNotContain("CommonWindow(Clone)", game.Host.Dump());
			}
			Assert.Contains("CharaName \"佐藤 美咲\"", game.Host.Dump());
			Assert.Contains("引き継ぎが完了しました。\\n再起動します。", game.Tap("CommonWindow(Clone)/Button/Button/OK", 2f));
			Assert.Equal(id, Utiles.getUserID());
			Assert.Equal(4, CHash.Get<int>(chash_key.PROLOGUE_CLEAR_FLAG));
			// After the transfer the server record's device id is this device's, and the client
			// holds the old player's id.
			Assert.Equal(SystemInfo.deviceUniqueIdentifier, old.device_id);

			// the restart, and the title leads the transferred player to MyPage
			Assert.Equal("", game.Host.Execute("tap CommonWindow(Clone)/Button/Button/OK"));
			game.Scene("00_Logo");
			game.ToTitle();
			Assert.True(game.Host.Tap("01_Title/Next"));
			game.Scene("02_MyPage", 60);
		}
	}

	[Fact]
	public void TheTitlesResourceRepairClearsTheDownloadsAfterItsConfirmationAndRestarts()
	{
		using (TestGame game = new TestGame())
		{
			game.ToTitle();
			game.Register();
			// The masters are downloaded first so their flag reads 1, and the repair has something
			// to clear back to 0.
			Assert.True(game.Answer<bool>((owner, cb) => new CCommon().DownloadResourceMaster(owner, (ok, message) => cb(ok))));
			Assert.Equal(1, CHash.Get<int>(chash_key.DL_MDB_FLAG));
			Assert.Contains("Text \"リソース修復\"", game.Tap("01_Title/ResourceCure"));
			Assert.Contains("\"完了しました。\"", game.Tap("CommonWindow(Clone)/Button/Button/OK", 2f));
			Assert.Equal(0, CHash.Get<int>(chash_key.DL_MDB_FLAG));
			Assert.Equal("", game.Host.Execute("tap CommonWindow(Clone)/Button/Button/OK"));
			game.Scene("00_Logo");
		}
	}

	[Fact]
	public void TheTitlesMovieButtonMarksTheMovieSeenAndComesBack()
	{
		using (TestGame game = new TestGame())
		{
			game.ToTitle();
			Assert.Equal("", game.Host.Execute("tap 01_Title/PlayMove"));
			// The movie scene has to return to the title on its own.
			game.Scene("19_OpeningMovie");
			game.Scene("01_Title");
			Assert.Equal(1, CHash.Get<int>(chash_key.MOVIE_PLAY_FLAG));
		}
	}

	[Fact]
	public void TheTitlesContactButtonOpensAMailWithThePlayersId()
	{
		using (TestGame game = new TestGame())
		{
			game.ToTitle();
			game.Register();
			// Cleared so that Single sees only the URL this tap opens.
			Application.OpenedUrls.Clear();
			game.Tap("01_Title/SendMail");
			string mail = Assert.Single(Application.OpenedUrls);
			Assert.StartsWith("mailto:", mail);
			// The player's id is URL-escaped within the mailto link.
			Assert.Contains(Uri.EscapeDataString(Utiles.getUserID()), mail);
		}
	}
}
