/*
 * Calls the client's API classes directly through game.Answer and checks both what their callbacks
 * return and the records the server keeps, read through game.Server.Api or later calls. The tests
 * cover registration and profile, story tickets and vitality, saving progress with a choice,
 * migration codes, presents and the master download. All tests but the first start from
 * game.Register.
 */
using System.Collections.Generic;
using Xunit;

/// <summary>
/// The client's API classes against the server stand-in: each call reaches the server, and what the
/// callbacks get follows the state the server keeps.
/// </summary>
public class NetworkTests
{
	[Fact]
	public void RegistrationProfileAndNameChange()
	{
		using (TestGame game = new TestGame())
		{
			CUser user = new CUser();
			// The registration key comes first and userRegist uses it; afterwards both the local
			// UUID and the server's regist_key equal that key.
			string key = game.Answer<string>((owner, cb) => user.getUserRegistKey(owner, cb));
			Assert.False(string.IsNullOrEmpty(key));
			Assert.True(game.Answer<bool>((owner, cb) => user.userRegist(owner, key, cb)));
			string id = Utiles.getUserID();
			Assert.Equal(key, Utiles.getUUID());
			Assert.Equal(key, game.Server.Api.GetUser(id).regist_key);

			CIUserProfile profile = game.Answer<CIUserProfile>((owner, cb) => user.getUserProfile(owner, cb));
			Assert.Equal(id, profile.user_id);
			// A newly registered profile holds 3 free tickets.
			Assert.Equal(3, profile.free_ticket);

			// setUserName updates both the server record and the local first name, checked each
			// way.
			Assert.True(game.Answer<bool>((owner, cb) => user.setUserName(owner, "佐藤", "さくら", cb)));
			Assert.Equal("さくら", game.Server.Api.GetUser(id).first_name);
			profile = game.Answer<CIUserProfile>((owner, cb) => user.getUserProfile(owner, cb));
			Assert.Equal("佐藤", profile.last_name);
			Assert.Equal("さくら", Utiles.getUserFirstName());
		}
	}

	[Fact]
	public void StoryTicketsRecoverVitalityOnlyUpToTheMaximum()
	{
		using (TestGame game = new TestGame())
		{
			game.Register();
			CItem item = new CItem();
			CUser user = new CUser();
			Assert.True(game.Answer<bool>((owner, cb) => new CCharacter().setMainCharacter(owner, 2, cb)));

			CINextStoryInfo next = game.Answer<CINextStoryInfo>((owner, cb) => new CEpisode().getNextProgress(owner, cb));
			// getNextProgress answers OK with partner 2's first episode.
			Assert.Equal(Constants.eResultNormal.e_RESULT_OK, next.result_code);
			Assert.Equal(120000011, next.episode_id);
			CIUserProfile profile = game.Answer<CIUserProfile>((owner, cb) => user.getUserProfile(owner, cb));
			// getStoryCurrentData turns the stored vitality and its update time into the current
			// count, 4 here.
			Assert.Equal(4, DataCommon.getStoryCurrentData(profile.story_vitality, profile.story_vitality_update));

			// Using the recovery item takes one free ticket, 3 down to 2, and the stored vitality
			// becomes 5, no higher.
			Assert.True(game.Answer<bool>((owner, cb) => item.useItem(owner, 8, Constants.ITEM_EFECT_TYPE.RECOVER_STORY_VITALITY, 1, 2, cb)));
			profile = game.Answer<CIUserProfile>((owner, cb) => user.getUserProfile(owner, cb));
			Assert.Equal(2, profile.free_ticket);
			Assert.Equal(5, profile.story_vitality);
		}
	}

	[Fact]
	public void SavedProgressMovesTheStoryAndUnlocksTheAlbumOnce()
	{
		using (TestGame game = new TestGame())
		{
			game.Register();
			CEpisode episode = new CEpisode();
			Assert.True(game.Answer<bool>((owner, cb) => new CCharacter().setMainCharacter(owner, 1, cb)));
			CINextStoryInfo first = game.Answer<CINextStoryInfo>((owner, cb) => episode.getNextProgress(owner, cb));
			// saveProgress takes the story key from getNextProgress and a choice, 0 for the first
			// episode; the album check then passes for that episode.
			CISaveStoryResultInfo saved = game.Answer<CISaveStoryResultInfo>((owner, cb) => episode.saveProgress(owner, first.story_key, 0, cb));
			Assert.NotNull(saved);
			Assert.True(game.Answer<bool>((owner, cb) => new CAlbum().CheckUserAlbum(owner, (int)CConst.ALBUM_TYPE.STORY, first.episode_id, cb)));

			// episode 2 offers a choice: the left one (type 1) adds its value to favorability
			CINextStoryInfo second = game.Answer<CINextStoryInfo>((owner, cb) => episode.getNextProgress(owner, cb));
			Assert.Equal(110000021, second.episode_id);
			game.Answer<CISaveStoryResultInfo>((owner, cb) => episode.saveProgress(owner, second.story_key, 1, cb));
			CIUserCharacter main = game.Answer<CIUserCharacter>((owner, cb) => new CUser().getMainCharacter(owner, cb));
			// After two saved episodes progress is 2, favorability is 10 from the left choice, and
			// the vitality count is 3.
			Assert.Equal(2, main.story_progress);
			Assert.Equal(10, main.favorability);
			CIUserProfile profile = game.Answer<CIUserProfile>((owner, cb) => new CUser().getUserProfile(owner, cb));
			Assert.Equal(3, DataCommon.getStoryCurrentData(profile.story_vitality, profile.story_vitality_update));
		}
	}

	[Fact]
	public void MigrationNeedsThePublishedCodeAndMovesTheAccount()
	{
		using (TestGame game = new TestGame())
		{
			game.Register();
			CUser user = new CUser();
			string id = Utiles.getUserID();
			string code = game.Answer<string>((owner, cb) => user.publishMigrationCode(owner, cb));
			// The published code is eight characters long.
			Assert.Equal(8, code.Length);

			// A wrong code gives a nonzero result; each migration call is passed a NonBasePopUp.
			CIRegistMigrationInfo wrong = game.Answer<CIRegistMigrationInfo>((owner, cb) => user.registMigration(owner, id, "WRONG123", cb, new NetworkTemplate.NonBasePopUp()));
			Assert.NotEqual(0, wrong.result_code);
			CIRegistMigrationInfo info = game.Answer<CIRegistMigrationInfo>((owner, cb) => user.registMigration(owner, id, code, cb, new NetworkTemplate.NonBasePopUp()));
			Assert.Equal(0, info.result_code);
			Assert.Equal(id, info.user_id);
			Assert.True(game.Answer<bool>((owner, cb) => user.confirmMigration(owner, info.user_id, info.regist_key, cb, new NetworkTemplate.NonBasePopUp())));
			// Confirming with the returned key makes it the local UUID.
			Assert.Equal(info.regist_key, Utiles.getUUID());
		}
	}

	[Fact]
	public void PresentsAreReceivedOnceIntoTheItems()
	{
		using (TestGame game = new TestGame())
		{
			game.Register();
			CPresent present = new CPresent();
			// The present is item 1 with a count of 5, which later shows as item 1's value 5.
			Assert.True(game.Answer<bool>((owner, cb) => new CDebug().SendPresent(owner, (int)OBJECT_TYPE.ITEM, 1, 5, cb)));
			List<CIUserPresent> all = game.Answer<List<CIUserPresent>>((owner, cb) => present.getPresentAllList(owner, cb));
			Assert.Single(all);
			// Status 1 marks an unreceived present; after receiving it is 0, and the new-present
			// count falls from 1 to 0.
			Assert.Equal(1, all[0].status);
			Assert.Equal(1, Utiles.getNewPresentCount());

			List<int> uids = new List<int> { all[0].uid };
			List<CIUserPresent> got = game.Answer<List<CIUserPresent>>((owner, cb) => present.getPresent(owner, uids, cb));
			Assert.Single(got);
			Assert.Equal(0, got[0].status);
			// Receiving the same uid a second time returns an empty list.
			Assert.Empty(game.Answer<List<CIUserPresent>>((owner, cb) => present.getPresent(owner, uids, cb)));
			List<CIUserItem> items = game.Answer<List<CIUserItem>>((owner, cb) => new CItem().getUserItems(owner, cb));
			Assert.Equal(5, items.Find(i => i.id == 1).value);
			Assert.Equal(0, Utiles.getNewPresentCount());
		}
	}

	[Fact]
	public void MasterDownloadFillsMasterDb()
	{
		using (TestGame game = new TestGame())
		{
			game.Register();
			Assert.True(game.Answer<bool>((owner, cb) => new CCommon().DownloadResourceMaster(owner, (result, message) => cb(result))));
			// After the download the local master holds 3 characters, a prologue episode under
			// PROLOGUE_ID_01, and system help with a top-level entry, parent_id 0.
			Assert.Equal(3, DataControllerBase.GetMasterCharacter().Count);
			Assert.Contains(DataControllerBase.GetMasterEpisode("id = " + Utiles.PROLOGUE_ID_01), e => e.type == (int)CConst.EPISODE_TYPE.PROLOGUE);
			List<CIMstHelp> help = game.Answer<List<CIMstHelp>>((owner, cb) => new CHelp().getHelp(owner, (int)CHelp.HELP_ID.SYSTEM, cb));
			Assert.Contains(help, h => h.parent_id == 0);
		}
	}
}
