/*
 * Downloads master tables and user data from the server. The three public master calls share
 * DownloadMaster. A named file list downloads only those tables, while a null list downloads
 * everything and also stores the resource revision, sets DL_MDB_FLAG to 1 and clears the
 * new-resources flag. That undoes what CUser.SetNewFlags sets when the server reports a newer
 * revision. The user data calls share DownloadUser, differ only in the login flag, and pass
 * successful responses to CUser.SetNewFlags.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 共通の API：マスタ（master.db）とユーザーデータ（user.db）のダウンロード、リソースの更新情報
/// </summary>
public class CCommon
{
	/// <summary>
	/// Returned as the message on every failed master download and on a failed DownloadAllUserData.
	/// </summary>
	private const string ERROR_MESSAGE = "通信に失敗しました。";

	/// <summary>
	/// 起動時のお知らせ（m_pop_messages）を取る
	/// </summary>
	public void DownloadPopMessages(MonoBehaviour owner, Action<bool> result, NetworkTemplate popup = null)
	{
		List<string> files = new List<string>();
		files.Add("m_pop_messages");
		// The message argument is dropped, and only success is passed on.
		DownloadMaster(owner, files, popup, (success, message) =>
		{
			result(success);
		});
	}

	/// <summary>
	/// マスタをすべて取り直し、リソースのリビジョンを残す
	/// </summary>
	public void DownloadResourceMaster(MonoBehaviour owner, Action<bool, string> result, NetworkTemplate popup = null)
	{
		DownloadMaster(owner, null, popup, result);
	}

	/// <summary>
	/// 名前を挙げたマスタ（"m_character.csv" など）を取る
	/// </summary>
	public void DownloadAllMaster(MonoBehaviour owner, List<string> fileNames, Action<bool, string> result)
	{
		DownloadMaster(owner, fileNames, null, result);
	}

	private void DownloadMaster(MonoBehaviour owner, List<string> files, NetworkTemplate popup, Action<bool, string> result)
	{
		JsonData param = new JsonData();
		// Without files the request carries no files key, and the completion step below treats
		// that as a full download.
		if (files != null)
		{
			param["files"] = new JsonData();
			param["files"].SetJsonType(JsonType.Array);
			foreach (string file in files)
			{
				param["files"].Add(file);
			}
		}
		NetworkManager.Instance.Request(owner, "downloadMaster", param, popup, (res) =>
		{
			if (!NetworkManager.IsSuccess(res))
			{
				result(false, ERROR_MESSAGE);
				return;
			}
			JsonData tables = res["tables"];
			foreach (string table in tables.Keys)
			{
				// A table name absent from MasterTables leaves this null, and the null is still
				// passed to ToCsv.
				Type record = null;
				foreach (KeyValuePair<string, Type> master in DataControllerBase.MasterTables)
				{
					if (master.Key == table)
					{
						record = master.Value;
					}
				}
				DataControllerBase.SaveMasterTable(table, NetworkManager.ToCsv(tables[table], record));
			}
			// Only a full download stores the revision, so a partial one such as the pop messages
			// never clears the new-resources state.
			if (files == null)
			{
				CHash.Add(chash_key.DL_MDB_FLAG, 1);
				Utiles.setResourceRevisionNo((int)res["revision"]);
				Utiles.setNewResourcesFlag(0);
			}
			result(true, string.Empty);
		});
	}

	/// <summary>
	/// ユーザーデータをすべて取り直す（その日の初めてならログインになる）
	/// </summary>
	public void DownloadAllUserData(MonoBehaviour owner, Action<bool, string> result)
	{
		DownloadUser(owner, true, null, (success) =>
		{
			result(success, success ? string.Empty : ERROR_MESSAGE);
		});
	}

	/// <summary>
	/// プロフィールほかユーザーデータを取る（その日の初めてならログインになる）
	/// </summary>
	public void downloadUserProfile(MonoBehaviour owner, Action<bool> result, NetworkTemplate popup = null)
	{
		DownloadUser(owner, true, popup, result);
	}

	/// <summary>
	/// プロフィールを取り直す
	/// </summary>
	public void RefreshUserProfile(MonoBehaviour owner, Action<bool> result)
	{
		DownloadUser(owner, false, null, result);
	}

	private void DownloadUser(MonoBehaviour owner, bool login, NetworkTemplate popup, Action<bool> result)
	{
		JsonData param = new JsonData();
		// true from downloadUserProfile and DownloadAllUserData, false from RefreshUserProfile.
		param["login"] = login;
		NetworkManager.Instance.Request(owner, "getUserData", param, popup, (res) =>
		{
			bool success = NetworkManager.IsSuccess(res);
			if (success)
			{
				CUser.SetNewFlags(res);
			}
			result(success);
		});
	}

	/// <summary>
	/// revision より後に更新されたリソース
	/// </summary>
	public void getDiffResourceList(MonoBehaviour owner, int revision, Action<List<CIUserResource>> result)
	{
		JsonData param = new JsonData();
		param["revision"] = revision;
		NetworkManager.Instance.Request(owner, "getDiffResourceList", param, null, (res) =>
		{
			// A failed request gives null, not an empty list.
			result(NetworkManager.IsSuccess(res) ? NetworkManager.ToRecords<CIUserResource>(res["list"]) : null);
		});
	}

	/// <summary>
	/// 最新のリソースのリビジョン（取れなければ 0）
	/// </summary>
	public void getLastResourceRevision(MonoBehaviour owner, Action<int> result)
	{
		NetworkManager.Instance.Request(owner, "getLastResourceRevision", null, null, (res) =>
		{
			result(NetworkManager.IsSuccess(res) ? (int)res["revision"] : 0);
		});
	}
}
