/*
 * Tests of what the game keeps on disk and in memory: hash keys, master and user tables, the
 * rebuild of each database by version, the resource revision and the story ticket refill. Six of
 * the seven tests boot offline with TestGame.Offline. The restart test boots a second time with
 * the first host's DataDir and reads back what the first boot stored. Tables are saved as CSV text
 * through DataControllerBase and read back through its typed getters or model classes.
 */
using System;
using System.IO;
using Core;
using Player;
using UnityEngine;
using Xunit;

public class DataTests
{
	/// <summary>
	/// Joins by plain concatenation, so the checks rely on dataPath ending in a separator.
	/// </summary>
	static string Db(string file)
	{
		return StartCore.main.dataPath + file;
	}

	[Fact]
	public void HashValuesAndDatabasesSurviveARestartWithTheSameDataFolder()
	{
		Host host = TestGame.Offline();
		Utiles.setUserID("u-123");
		Utiles.setNewPresentFlag(1);
		CHash.Add(chash_key.TITLE_POPUP, "3,7,");
		DataControllerBase.SaveMasterTable("m_character", "id,last_name,first_name,happy_favorability\n1,佐藤,ミナ,80\n");
		DataControllerBase.SaveUserTable("u_resource", "file_name,load_flag\na.unity3d,1\n");

		// The second boot reuses the first one's data folder, so every assertion below reads what
		// the first boot persisted.
		TestGame.Offline(host.DataDir);
		Assert.Equal("u-123", Utiles.getUserID());
		Assert.Equal(1, Utiles.getNewPresentFlag());
		Assert.Equal("3,7,", CHash.Get<string>(chash_key.TITLE_POPUP.ToString()));
		CIMstCharacter chara = Assert.Single(DataControllerBase.GetMasterCharacter());
		Assert.Equal("佐藤ミナ", chara.last_name + chara.first_name);
		Assert.Equal(80, chara.happy_favorability);
		Assert.True(File.Exists(Db("user.db")));
	}

	[Fact]
	public void HashKeysConvertAndDelete()
	{
		TestGame.Offline();
		Assert.False(CHash.isExistKey(chash_key.USER_REGIST_FLAG));
		// A missing key reads as the type's default: 0 for int and null for string.
		Assert.Equal(0, CHash.Get<int>(chash_key.USER_REGIST_FLAG));
		Assert.Null(CHash.Get<string>("NOTHING"));

		CHash.Add(chash_key.USER_REGIST_FLAG, 1);
		Assert.True(CHash.isExistKey("USER_REGIST_FLAG"));
		Assert.Equal("1", CHash.Get<string>(chash_key.USER_REGIST_FLAG));
		CHash.Add(chash_key.USER_REGIST_FLAG, "2");
		Assert.Equal(2, CHash.Get<int>(chash_key.USER_REGIST_FLAG));

		CHash.Add("RATE", "2.75");
		// "2.75" gives 2 through GetAsInt but 0 through Get<int>, which does not take a decimal
		// string, while Get<float> gives 2.75; a non-numeric "WORD" gives 0.
		Assert.Equal(2, CHash.GetAsInt("RATE"));
		Assert.Equal(0, CHash.Get<int>("RATE"));
		Assert.Equal(2.75f, CHash.Get<float>("RATE"));
		CHash.Add("WORD", "abc");
		Assert.Equal(0, CHash.GetAsInt("WORD"));

		CHash.Del(chash_key.USER_REGIST_FLAG);
		Assert.False(CHash.isExistKey(chash_key.USER_REGIST_FLAG));
	}

	[Fact]
	public void MasterTablesReadBackWithTheirTypesAndConditions()
	{
		TestGame.Offline();
		Assert.Empty(DataControllerBase.GetMasterEpisode());
		// The CSV mixes CRLF endings, a quoted name holding a comma, doubled quotes and a newline,
		// an empty episode_progress, an extra column and a trailing blank line.
		DataControllerBase.SaveMasterTable("m_episode",
			"id,name,type,character_id,episode_progress,extra\r\n" +
			"11,\"A, \"\"first\"\"\nstory\",2,1,5,x\r\n" +
			"12,second,3,1,,y\r\n" +
			"13,third,2,2,1,z\r\n\r\n");
		// Row 13 is left out by character_id and row 12 by type, as the Single check below
		// requires.
		var happy = DataControllerBase.GetMasterEpisode("type = " + (int)CConst.EPISODE_TYPE.HAPPY_END + " and character_id = 1");
		CIMstEpisode first = Assert.Single(happy);
		Assert.Equal("A, \"first\"\nstory", first.name);
		Assert.Equal(5, first.episode_progress);
		// The empty episode_progress of row 12 reads back as 0.
		Assert.Equal(0, DataControllerBase.GetMasterEpisode("id = 12")[0].episode_progress);

		DataControllerBase.SaveMasterTable("m_config", "key,value\nSTORE_URL_GOOGLE,0123\nREVIEW_SHOW_TIME,\n");
		var configs = DataControllerBase.GetMasterConfig(null, null);
		Assert.Equal("0123", configs.Find(a => a.key == CONFIG.STORE_URL_GOOGLE.ToString()).value);
		// An empty value reads as "", not null.
		Assert.Equal("", configs.Find(a => a.key == CONFIG.REVIEW_SHOW_TIME.ToString()).value);

		DataControllerBase.SaveMasterTable("m_still", "id,name\n5,海<br>辺\n");
		Assert.Equal("海<br>辺", new ModMasterStill().FindByPK(5).name);
		Assert.Null(new ModMasterStill().FindByPK(6));
	}

	[Fact]
	public void StorageLoadsMasterTablesStepByStepAndForgetsRewrittenOnes()
	{
		Host host = TestGame.Offline();
		DataControllerBase.SaveMasterTable("m_item", "id,name\n1,鍵\n");
		// the master already downloaded: Init asks for the user data (each launch; no server here), then only loads
		CHash.Add(chash_key.DL_MDB_FLAG, 1);
		DataStorage storage = DataStorage.instance;
		storage.Init();
		Assert.False(storage.IsInit);
		// Steps one frame at a time, for at most 100 frames, until loading starts, so the next
		// check sees a value partway between 0 and 1.
		for (int i = 0; i < 100 && storage.InitPar == 0; i++) host.Wait(Engine.Step);
		Assert.InRange(storage.InitPar, 0.01f, 0.99f);
		host.Wait(2);
		Assert.True(storage.IsInit);
		Assert.Equal(1f, storage.InitPar);

		// a loaded table is read from memory: a copy the caller may change
		DataControllerBase.GetMasterItem().Clear();
		Assert.Single(DataControllerBase.GetMasterItem());
		// Rewriting the table replaces the copy held in memory, so the next read gives both rows.
		DataControllerBase.SaveMasterTable("m_item", "id,name\n1,鍵\n2,箱\n");
		Assert.Equal(2, DataControllerBase.GetMasterItem().Count);

		storage.Clear();
		Assert.False(storage.IsInit);
		Assert.Equal(0f, storage.InitPar);
	}

	[Fact]
	public void ResourceRevisionIsOneUntilAHigherOneIsStored()
	{
		TestGame.Offline();
		Assert.Equal("1", Utiles.getResourceRevisionNo());
		// Storing 0 leaves the revision at "1"; only a higher value such as 42 replaces it.
		Utiles.setResourceRevisionNo(0);
		Assert.Equal("1", Utiles.getResourceRevisionNo());
		Utiles.setResourceRevisionNo(42);
		Assert.Equal("42", Utiles.getResourceRevisionNo());
	}

	[Fact]
	public void DatabaseVersionChecksRebuildOnlyTheirOwnDatabase()
	{
		TestGame.Offline();
		DataControllerBase.SaveMasterTable("m_item", "id,name\n1,鍵\n");
		DataControllerBase.SaveUserTable("u_item", "id\n1\n");
		CHash.Add(chash_key.DL_MDB_FLAG, 1);
		CHash.Add(chash_key.DL_TDB_FLAG, 1);

		// what AppManager.SystemLoad does when the stored version is missing or old
		Utiles.updateMasterDataBase();
		Utiles.setMasterDBVersion(Utiles.MASTER_DB_VERSION);
		// Only the master side is rebuilt: master.db is gone and DL_MDB_FLAG is back to 0, while
		// user.db and DL_TDB_FLAG stay.
		Assert.False(File.Exists(Db("master.db")));
		Assert.True(File.Exists(Db("user.db")));
		Assert.Equal(0, CHash.Get<int>(chash_key.DL_MDB_FLAG));
		Assert.Equal(1, CHash.Get<int>(chash_key.DL_TDB_FLAG));
		Assert.Equal(Utiles.MASTER_DB_VERSION, Utiles.getMasterDBVersion());
		Assert.Empty(DataControllerBase.GetMasterItem());

		Utiles.updateUserDataBase();
		Assert.False(File.Exists(Db("user.db")));
		Assert.Equal(0, CHash.Get<int>(chash_key.DL_TDB_FLAG));

		DataControllerBase.SaveMasterTable("m_item", "id,name\n1,鍵\n");
		DataControllerBase.SaveUserTable("u_item", "id\n1\n");
		Utiles.updateDataBase();
		// Both databases are removed, leaving system.db, which still holds the stored version
		// checked next.
		Assert.Equal(new[] { "system.db" }, Array.ConvertAll(Directory.GetFiles(StartCore.main.dataPath, "*.db"), Path.GetFileName));
		Assert.Equal(Utiles.MASTER_DB_VERSION, Utiles.getMasterDBVersion());
	}

	[Fact]
	public void StoryTicketsRefillToFiveAfterFiveInTheMorning()
	{
		DateTime now = DataCommon.GetNowDateTime();
		// The last 5:00 at or before now: at 03:00 this is yesterday's 5:00, at 09:00 today's.
		DateTime lastRefill = now.Date.AddHours(5) > now ? now.Date.AddHours(5).AddDays(-1) : now.Date.AddHours(5);
		int before = (int)new DateTimeOffset(lastRefill.AddMinutes(-1)).ToUnixTimeSeconds();
		int after = (int)new DateTimeOffset(lastRefill.AddMinutes(1)).ToUnixTimeSeconds();
		// A last update one minute before the refill tops 2 up to 5, one minute after keeps 2, and
		// a count of 7 is not lowered.
		Assert.Equal(5, DataCommon.getStoryCurrentData(2, before));
		Assert.Equal(2, DataCommon.getStoryCurrentData(2, after));
		Assert.Equal(7, DataCommon.getStoryCurrentData(7, before));
	}
}
