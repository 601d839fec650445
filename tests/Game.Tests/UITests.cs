/*
 * Tests of UI components and popups, checked through frames run by a booted Player host. The dial
 * and infinite-scroll tests build their objects by hand on an offline host, and
 * RecordingScrollSetup records the scroll's callbacks for the assertions. The popup and header
 * tests use a TestGame with its server, open windows through the game's own calls, and check the
 * screen dump after each tap.
 */
using System.Collections.Generic;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Records what an InfiniteScroll asks of the object it sets up.</summary>
public class RecordingScrollSetup : MonoBehaviour, IInfiniteScrollSetup
{
	public readonly List<int> Updated = new List<int>();
	public int PostSetups;
	public void OnPostSetupItems() { PostSetups++; }
	/// <summary>
	/// The assertion requires each item to be renamed to its index before this callback, so a
	/// recycled item must be renamed first.
	/// </summary>
	public void OnUpdateItem(int itemCount, GameObject obj) { Updated.Add(itemCount); Assert.Equal(itemCount.ToString(), obj.name); }
}

public class UITests
{
	/// <summary>A dial with a "Content" child holding the given number of cells.</summary>
	static DialRect Dial(int cells, ScrollRect.MovementType movement)
	{
		GameObject go = new GameObject("Dial", typeof(RectTransform));
		GameObject content = new GameObject("Content", typeof(RectTransform));
		content.transform.SetParent(go.transform, false);
		for (int i = 0; i < cells; i++) new GameObject("Cell" + i, typeof(RectTransform)).transform.SetParent(content.transform, false);
		DialRect dial = go.AddComponent<DialRect>();
		dial.movementType = movement;
		return dial;
	}

	[Fact]
	public void DialStepsOneCellAndWrapsToTheGivenCellOrStopsAtTheEnd()
	{
		// No server is needed; the booted host is used only to run frames with Wait.
		Host host = TestGame.Offline();
		DialRect dial = Dial(3, ScrollRect.MovementType.Clamped);
		dial.HOEIZONTAL_SIZE = 370f;
		int changes = 0;
		dial.OnHorizontalChange += () => changes++;

		dial.AddHorizontalId(0);
		dial.AddHorizontalId(0);
		host.Wait(1f);
		// Two steps from id 0 reach id 2. After a second of frames the content sits at -2 × 370 =
		// -740.
		Assert.Equal(2, dial.HorizontalId);
		Assert.Equal(-740f, dial.content.anchoredPosition.x, 2);
		// With three cells and Clamped movement, a third step from id 2 goes back to the given id
		// 0. The handler still fires, so changes counts all three steps.
		dial.AddHorizontalId(0);
		Assert.Equal(0, dial.HorizontalId);
		Assert.Equal(3, changes);

		// Vertical lines: row k sits at y = k * VERTICAL_SIZE; a negative loop id stops at the last row.
		dial.VERTICAL_SIZE = 57f;
		// Puts the dial back on row 0 so the vertical steps below start from a known row.
		dial.SetVerticalId(0, true);
		dial.AddVerticalId(-1);
		Assert.False(dial.IsLastVertical());
		dial.AddVerticalId(-1);
		dial.AddVerticalId(-1);
		Assert.True(dial.IsLastVertical());
		host.Wait(1f);
		// The third step cannot pass the last row, so row 2 holds and y = 2 × 57 = 114.
		Assert.Equal(114f, dial.content.anchoredPosition.y, 2);

		// Without ends the ids go on past the cells.
		DialRect endless = Dial(1, ScrollRect.MovementType.Unrestricted);
		for (int i = 0; i < 4; i++) endless.AddHorizontalId(0);
		// One cell and Unrestricted movement: four steps give id 4, not a wrapped id.
		Assert.Equal(4, endless.HorizontalId);
	}

	[Fact]
	public void InfiniteScrollRecyclesItemsThatLeaveTheViewToTheFarEnd()
	{
		Host host = TestGame.Offline();
		GameObject content = new GameObject("Content", typeof(RectTransform));
		GameObject item = new GameObject("Item", typeof(RectTransform));
		item.transform.SetParent(content.transform, false);
		RecordingScrollSetup setup = content.AddComponent<RecordingScrollSetup>();
		InfiniteScroll scroll = content.AddComponent<InfiniteScroll>();
		scroll.itemBase = item.GetComponent<RectTransform>();
		scroll.itemScale = 100f;
		scroll.setInstantateItemCount(4);
		host.Wait(0.1f);
		// The first frame after setup reports indexes 0 to 3 and -1, and OnPostSetupItems runs
		// once.
		Assert.Equal(new[] { 0, 1, 2, 3, -1 }, setup.Updated.ToArray());
		Assert.Equal(1, setup.PostSetups);

		// Two and a half items forward: the view starts at item 2, so items -1 and 0 move past the far end.
		setup.Updated.Clear();
		content.GetComponent<RectTransform>().anchoredPosition = new Vector2(-250f, 0f);
		host.Wait(0.1f);
		// -250 / 100 = 2.5 items forward. The two recycled items are reported as indexes 3 and 4.
		Assert.Equal(new[] { 3, 4 }, setup.Updated.ToArray());
		// The count leaves out the itemBase child, so four item copies still exist.
		Assert.Equal(4, content.transform.childCount - 1);
		// Item 4 sits at 4 × 100 = 400 on x.
		Assert.Equal(new Vector2(400f, 0f), content.transform.Find("4").GetComponent<RectTransform>().anchoredPosition);
	}
}

/// <summary>Popups and UI parts through the booted game.</summary>
public class PopupTests
{
	[Fact]
	public void SerialCodePopupCancelClosesItAndOkWithoutACodeShowsTheError()
	{
		using (TestGame game = new TestGame())
		{
			game.Host.Wait(1f);
			AppManager.instance.menu_btn_serial();
			game.Host.Wait(1f);
			string dump = game.Host.Dump();
			Assert.Contains("Title\n          Text \"シリアルコード\"", dump);
			Assert.Contains("キャンセル [button]", dump);
			Assert.Contains("OK [button]", dump);

			dump = game.Tap("CommonWindow(Clone)/Button/Button/キャンセル");
			// Cancel removes both the window and its mask.
			Assert.Equal(0, TestGame.Count(dump, "CommonWindow(Clone)"));
			Assert.Equal(0, TestGame.Count(dump, "UIMask(Clone)"));

			AppManager.instance.menu_btn_serial();
			game.Host.Wait(1f);
			dump = game.Tap("CommonWindow(Clone)/Button/Button/OK");
			// OK with no code leaves exactly one window, the error popup, and that popup has no
			// Cancel button.
			Assert.Equal(1, TestGame.Count(dump, "CommonWindow(Clone)"));
			Assert.Contains("Text \"シリアルコード入力エラー\"", dump);
			Assert.DoesNotContain("キャンセル", dump);
		}
	}

	[Fact]
	public void AButtonWhoseActionReturnsFalseLeavesThePopupOpen()
	{
		using (TestGame game = new TestGame())
		{
			game.Host.Wait(1f);
			int pushed = 0;
			// The first press gives 1 > 1, which is false, so the popup stays open. The second
			// press gives 2 > 1 and closes it.
			UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "確認", "もう一度押してください", null, () => ++pushed > 1);
			game.Host.Wait(1f);
			Assert.Contains("Text \"もう一度押してください\"", game.Tap("CommonWindow(Clone)/Button/Button/OK"));
			game.Tap("CommonWindow(Clone)/Button/Button/OK");
			Assert.Equal(2, pushed);
			Assert.DoesNotContain("CommonWindow(Clone)", game.Host.Dump());
		}
	}

	[Fact]
	public void EventPopupsKeepOnlyAnAskedCloseButtonAndARetryPopupHasBothButtons()
	{
		using (TestGame game = new TestGame())
		{
			// The title must be showing before the event popups are opened.
			game.ToTitle();
			TextMessageData message = LitJson.JsonMapper.ToObject<TextMessageData>("{\"spacing\":10,\"data\":[{\"type\":\"text\",\"value\":\"お知らせ\",\"textsize\":24}]}");
			UIPopupWindow.EventOpenTemplate(UIPopupWindow.Type.OK, "イベント", message, false);
			game.Host.Wait(1f);
			// No close button appears unless one is asked for.
			Assert.DoesNotContain("CloseButton", game.Host.Dump());
			game.Tap("CommonWindow(Clone)/Button/Button/OK");

			// The trailing true asks for the close button, and tapping that button closes the
			// popup.
			UIPopupWindow.EventOpenTemplate(UIPopupWindow.Type.NOBUTTON, "イベント", "本文", false, null, null, null, true);
			game.Host.Wait(1f);
			Assert.DoesNotContain("CommonWindow(Clone)", game.Tap("CommonWindow(Clone)/CloseButton"));

			UIPopupWindow.OpenTemplate(UIPopupWindow.Type.TITLE_RETRY, "通信エラー", message);
			game.Host.Wait(1f);
			// TITLE_RETRY shows the return-to-title button as well as the retry button, and retry
			// closes the window.
			Assert.Contains("\"タイトルに戻る\"", game.Host.Dump());
			Assert.DoesNotContain("CommonWindow(Clone)", game.Tap("CommonWindow(Clone)/Button/Button/リトライ"));
		}
	}

	[Fact]
	public void HeaderMenuButtonLoadsTheGlobalMenuPartOnceAndItsCloseButtonDestroysIt()
	{
		using (TestGame game = new TestGame())
		{
			game.Host.Wait(1f);
			UIPartsManager parts = UIPartsManager.instance;
			MonoBehaviour header = parts.LoadUIParts(UIPartsList.eUIParts.UIHeader);
			// A second load returns the instance that is already loaded.
			Assert.Same(header, parts.LoadUIParts(UIPartsList.eUIParts.UIHeader));
			game.Host.Wait(0.5f);
			game.Host.Execute("tap UIHeader(Clone)/TopMenu");
			// Tapping twice still leaves a single global menu.
			game.Host.Execute("tap UIHeader(Clone)/TopMenu");
			string dump = game.Host.Dump();
			Assert.Equal(1, TestGame.Count(dump, "UIGrobalMenu(Clone)"));
			Assert.True(parts.IsLoadUIParts(UIPartsList.eUIParts.UIGrobalMenu));

			game.Host.Execute("tap UIGrobalMenu(Clone)/CloseBtn");
			// The close button unloads only the menu part, and the header stays loaded.
			Assert.False(parts.IsLoadUIParts(UIPartsList.eUIParts.UIGrobalMenu));
			Assert.Equal(0, TestGame.Count(game.Host.Dump(), "UIGrobalMenu(Clone)"));
			Assert.True(parts.IsLoadUIParts(UIPartsList.eUIParts.UIHeader));
		}
	}
}
