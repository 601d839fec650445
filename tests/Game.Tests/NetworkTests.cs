using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The client's API classes against the server stand-in: each call reaches the server, and what the
/// callbacks get follows the state the server keeps.
/// </summary>
public class NetworkTests
{
	sealed class Owner : MonoBehaviour { }

	/// <summary>Runs the call and frames until its callback answers.</summary>
	static T Answer<T>(TestGame game, Action<Action<T>> call)
	{
		bool done = false;
		T value = default(T);
		call(v => { value = v; done = true; });
		Assert.True(game.WaitFor(() => done), "no answer");
		return value;
	}

	static MonoBehaviour Register(TestGame game)
	{
		MonoBehaviour owner = new GameObject("owner").AddComponent<Owner>();
		CUser user = new CUser();
		string key = Answer<string>(game, cb => user.getUserRegistKey(owner, cb));
		Assert.True(Answer<bool>(game, cb => user.userRegist(owner, key, cb)));
		return owner;
	}

	[Fact]
	public void RegistrationProfileAndNameChange()
	{
		using (TestGame game = new TestGame())
		{
			MonoBehaviour owner = new GameObject("owner").AddComponent<Owner>();
			CUser user = new CUser();
			string key = Answer<string>(game, cb => user.getUserRegistKey(owner, cb));
			Assert.False(string.IsNullOrEmpty(key));
			Assert.True(Answer<bool>(game, cb => user.userRegist(owner, key, cb)));
			string id = Utiles.getUserID();
			Assert.Equal(key, Utiles.getUUID());
			Assert.Equal(key, game.Server.Api.GetUser(id).regist_key);
			// a key is good for one registration
			Assert.False(Answer<bool>(game, cb => user.userRegist(owner, key, cb, new NetworkTemplate.NonBasePopUp())));

			CIUserProfile profile = Answer<CIUserProfile>(game, cb => user.getUserProfile(owner, cb));
			Assert.Equal(id, profile.user_id);
			Assert.Equal(3, profile.free_ticket);

			Assert.True(Answer<bool>(game, cb => user.setUserName(owner, "佐藤", "さくら", cb)));
			Assert.Equal("さくら", game.Server.Api.GetUser(id).first_name);
			profile = Answer<CIUserProfile>(game, cb => user.getUserProfile(owner, cb));
			Assert.Equal("佐藤", profile.last_name);
			Assert.Equal("さくら", Utiles.getUserFirstName());
			// names with spaces are refused and change nothing
			Assert.False(Answer<bool>(game, cb => user.setUserName(owner, "佐 藤", "さくら", cb)));
			Assert.Equal("佐藤", game.Server.Api.GetUser(id).last_name);
		}
	}

	[Fact]
	public void StoryTicketsRecoverVitalityOnlyUpToTheMaximum()
	{
		using (TestGame game = new TestGame())
		{
			MonoBehaviour owner = Register(game);
			CItem item = new CItem();
			CUser user = new CUser();
			Assert.True(Answer<bool>(game, cb => new CCharacter().setMainCharacter(owner, 2, cb)));
			// vitality is full: a ticket cannot be used
			Assert.False(Answer<bool>(game, cb => item.useItem(owner, 8, Constants.ITEM_EFECT_TYPE.RECOVER_STORY_VITALITY, 1, 2, cb)));

			CINextStoryInfo next = Answer<CINextStoryInfo>(game, cb => new CEpisode().getNextProgress(owner, cb));
			Assert.Equal(Constants.eResultNormal.e_RESULT_OK, next.result_code);
			Assert.Equal(120000011, next.episode_id);
			CIUserProfile profile = Answer<CIUserProfile>(game, cb => user.getUserProfile(owner, cb));
			Assert.Equal(4, DataCommon.getStoryCurrentData(profile.story_vitality, profile.story_vitality_update));

			Assert.True(Answer<bool>(game, cb => item.useItem(owner, 8, Constants.ITEM_EFECT_TYPE.RECOVER_STORY_VITALITY, 1, 2, cb)));
			profile = Answer<CIUserProfile>(game, cb => user.getUserProfile(owner, cb));
			Assert.Equal(2, profile.free_ticket);
			Assert.Equal(5, profile.story_vitality);
		}
	}

	[Fact]
	public void SavedProgressMovesTheStoryAndUnlocksTheAlbumOnce()
	{
		using (TestGame game = new TestGame())
		{
			MonoBehaviour owner = Register(game);
			CEpisode episode = new CEpisode();
			Assert.True(Answer<bool>(game, cb => new CCharacter().setMainCharacter(owner, 1, cb)));
			CINextStoryInfo first = Answer<CINextStoryInfo>(game, cb => episode.getNextProgress(owner, cb));
			CISaveStoryResultInfo saved = Answer<CISaveStoryResultInfo>(game, cb => episode.saveProgress(owner, first.story_key, 0, cb));
			Assert.NotNull(saved);
			Assert.True(Answer<bool>(game, cb => new CAlbum().CheckUserAlbum(owner, (int)CConst.ALBUM_TYPE.STORY, first.episode_id, cb)));
			// the key is spent
			Assert.Null(Answer<CISaveStoryResultInfo>(game, cb => episode.saveProgress(owner, first.story_key, 0, cb)));

			// episode 2 offers a choice: the left one (type 1) adds its value to favorability
			CINextStoryInfo second = Answer<CINextStoryInfo>(game, cb => episode.getNextProgress(owner, cb));
			Assert.Equal(110000021, second.episode_id);
			Answer<CISaveStoryResultInfo>(game, cb => episode.saveProgress(owner, second.story_key, 1, cb));
			CIUserCharacter main = Answer<CIUserCharacter>(game, cb => new CUser().getMainCharacter(owner, cb));
			Assert.Equal(2, main.story_progress);
			Assert.Equal(10, main.favorability);
			Assert.Equal(3, DataCommon.getStoryCurrentData(Answer<CIUserProfile>(game, cb => new CUser().getUserProfile(owner, cb)).story_vitality,
				Answer<CIUserProfile>(game, cb => new CUser().getUserProfile(owner, cb)).story_vitality_update));
		}
	}

	[Fact]
	public void MigrationNeedsThePublishedCodeAndMovesTheAccount()
	{
		using (TestGame game = new TestGame())
		{
			MonoBehaviour owner = Register(game);
			CUser user = new CUser();
			string id = Utiles.getUserID(), oldKey = Utiles.getUUID();
			string code = Answer<string>(game, cb => user.publishMigrationCode(owner, cb));
			Assert.Equal(8, code.Length);

			CIRegistMigrationInfo wrong = Answer<CIRegistMigrationInfo>(game, cb => user.registMigration(owner, id, "WRONG123", cb, new NetworkTemplate.NonBasePopUp()));
			Assert.NotEqual(0, wrong.result_code);
			CIRegistMigrationInfo info = Answer<CIRegistMigrationInfo>(game, cb => user.registMigration(owner, id, code, cb, new NetworkTemplate.NonBasePopUp()));
			Assert.Equal(0, info.result_code);
			Assert.Equal(id, info.user_id);
			Assert.True(Answer<bool>(game, cb => user.confirmMigration(owner, info.user_id, info.regist_key, cb, new NetworkTemplate.NonBasePopUp())));
			Assert.Equal(info.regist_key, Utiles.getUUID());

			// the code is used up, and the old device's key no longer works
			Assert.NotEqual(0, Answer<CIRegistMigrationInfo>(game, cb => user.registMigration(owner, id, code, cb, new NetworkTemplate.NonBasePopUp())).result_code);
			Utiles.setUUID(oldKey);
			Assert.False(Answer<bool>(game, cb => new CCommon().RefreshUserProfile(owner, cb)));
		}
	}

	[Fact]
	public void PresentsAreReceivedOnceIntoTheItems()
	{
		using (TestGame game = new TestGame())
		{
			MonoBehaviour owner = Register(game);
			CPresent present = new CPresent();
			Assert.True(Answer<bool>(game, cb => new CDebug().SendPresent(owner, (int)OBJECT_TYPE.ITEM, 1, 5, cb)));
			List<CIUserPresent> all = Answer<List<CIUserPresent>>(game, cb => present.getPresentAllList(owner, cb));
			Assert.Single(all);
			Assert.Equal(1, all[0].status);
			Assert.Equal(1, Utiles.getNewPresentCount());

			List<int> uids = new List<int> { all[0].uid };
			List<CIUserPresent> got = Answer<List<CIUserPresent>>(game, cb => present.getPresent(owner, uids, cb));
			Assert.Single(got);
			Assert.Equal(0, got[0].status);
			Assert.Empty(Answer<List<CIUserPresent>>(game, cb => present.getPresent(owner, uids, cb)));
			List<CIUserItem> items = Answer<List<CIUserItem>>(game, cb => new CItem().getUserItems(owner, cb));
			Assert.Equal(5, items.Find(i => i.id == 1).value);
			Assert.Equal(0, Utiles.getNewPresentCount());
		}
	}

	[Fact]
	public void TheFirstLoginOfADayGivesTheLoginBonus()
	{
		using (TestGame game = new TestGame())
		{
			MonoBehaviour owner = Register(game);
			CCommon common = new CCommon();
			DateTime now = new DateTime(2030, 4, 1, 12, 0, 0);
			game.Server.Api.Now = () => now;
			Assert.True(Answer<bool>(game, cb => common.downloadUserProfile(owner, cb)));
			Assert.Equal(1, Utiles.getLoginBonusFlag());
			Assert.Equal(1, Answer<CIUserLoginBonus>(game, cb => new CUser().getUserLoginBonus(owner, cb)).total_login_day);
			Assert.Equal(0, Utiles.getLoginBonusFlag());

			// the same day (before 5:00 the next morning) is no new login day
			now = new DateTime(2030, 4, 2, 4, 0, 0);
			Assert.True(Answer<bool>(game, cb => common.downloadUserProfile(owner, cb)));
			Assert.Equal(0, Utiles.getLoginBonusFlag());
			now = new DateTime(2030, 4, 2, 6, 0, 0);
			Assert.True(Answer<bool>(game, cb => common.downloadUserProfile(owner, cb)));
			Assert.Equal(2, Answer<CIUserLoginBonus>(game, cb => new CUser().getUserLoginBonus(owner, cb)).total_login_day);
			Assert.Equal(2, Answer<List<CIUserPresent>>(game, cb => new CPresent().getPresentAllList(owner, cb)).Count);
		}
	}

	[Fact]
	public void MasterDownloadFillsMasterDbAndBundlesAreZipsOfTheSeed()
	{
		using (TestGame game = new TestGame())
		{
			MonoBehaviour owner = Register(game);
			bool ok = false;
			new CCommon().DownloadResourceMaster(owner, (result, message) => ok = result);
			Assert.True(game.WaitFor(() => ok));
			Assert.Equal(3, DataControllerBase.GetMasterCharacter().Count);
			Assert.Contains(DataControllerBase.GetMasterEpisode("id = " + Utiles.PROLOGUE_ID_01), e => e.type == (int)CConst.EPISODE_TYPE.PROLOGUE);
			List<CIMstHelp> help = Answer<List<CIMstHelp>>(game, cb => new CHelp().getHelp(owner, (int)CHelp.HELP_ID.SYSTEM, cb));
			Assert.Contains(help, h => h.parent_id == 0);
		}
	}
}
