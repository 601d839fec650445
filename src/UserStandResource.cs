/*
 * Loads the character stand-picture settings JSON from Resources on the first GetUserStandData
 * call and keeps the parsed object for every later call. LitJson maps JSON keys onto the public
 * field names, so normal_mypage, female_default and male_default must match the file's keys
 * exactly.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// キャラクターの立ち絵まわりの設定（Resources の text/UserStandResource、JSON）
/// </summary>
public static class UserStandResource
{
	private const string PATH = "text/UserStandResource";

	public class UserStandResourceData
	{
		/// <summary>
		/// マイページの立ち絵（キャラクターごと）
		/// </summary>
		public class NormalMypage
		{
			public int id;				// キャラクター ID
			public string character;	// キャラクターのアセットバンドル名
			public string background;	// 背景のスプライト名
			public string face;			// 表情 ID
			public float posMaxLeftX;	// 拡大したときの位置
			public float posMaxLeftY;
			public float posMinLeftX;	// 縮小したときの位置
			public float posMinLeftY;
		}

		/// <summary>
		/// アバターの初期衣装
		/// </summary>
		public class DefaultClothing
		{
			public int id;
			public string type;
		}

		public List<NormalMypage> normal_mypage = new List<NormalMypage>();
		public List<DefaultClothing> female_default = new List<DefaultClothing>();
		public List<DefaultClothing> male_default = new List<DefaultClothing>();
	}

	private static UserStandResourceData data;

	public static UserStandResourceData GetUserStandData()
	{
		if (data == null)
		{
			TextAsset text = Resources.Load<TextAsset>(PATH);
			// A missing resource leaves text null, so reading .text throws and nothing is cached.
			data = JsonMapper.ToObject<UserStandResourceData>(text.text);
		}
		return data;
	}
}
