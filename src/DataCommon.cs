/*
 * Shared data constants plus two helpers: the unreceived present count, read from Utiles directly
 * or after CPresent.getNewPresentList calls back, and the story ticket count, raised to the
 * maximum once the daily reset hour has passed since the last update.
 */
using System;

/// <summary>
/// データまわりの共通処理
/// </summary>
public static class DataCommon
{
	/// <summary>
	/// プレゼントの種別（CIUserPresent.type）のうち、アイテム以外のもの
	/// アイテムのプレゼントは IconResourceType の番号を使う
	/// </summary>
	public static class ITEM_TYPE
	{
		public const int COIN = 101;
		public const int PIECE = 102;
		public const int EUDY = 103;
		public const int BOX = 104;
		public const int MUSIC = 105;
		public const int LIMIT = 106;
		public const int CHARM = 107;
		public const int MESSAGE = 108;		// メッセージのみ
	}

	/// <summary>
	/// ストーリーチケットが回復する時刻（毎朝5時）
	/// </summary>
	public const int STORY_RECOVER_HOUR = 5;

	/// <summary>
	/// 回復で戻るストーリーチケットの枚数（これより多くは増えない）
	/// </summary>
	public const int STORY_VITALITY_MAX = 5;

	/// <summary>
	/// 未受け取りのプレゼントの数（CHash の NEW_PRESENT_COUNT）
	/// download ならサーバーから取り直してから返す（通信できなければ前回の数）
	/// </summary>
	public static void GetPresentCount(bool download, Action<int> result)
	{
		if (!download)
		{
			result(Utiles.getNewPresentCount());
			return;
		}
		new CPresent().getNewPresentList(DataStorage.instance, (success) =>
		{
			// The success flag is ignored; the stored count is read either way.
			result(Utiles.getNewPresentCount());
		});
	}

	/// <summary>
	/// 今の日時
	/// </summary>
	public static DateTime GetNowDateTime()
	{
		return DateTime.Now;
	}

	/// <summary>
	/// 今のストーリーチケット数
	/// 最後に更新した時刻（UNIX 秒）の後に朝5時を過ぎていれば、5枚まで回復している
	/// </summary>
	public static int getStoryCurrentData(int vitality, int update)
	{
		DateTime now = GetNowDateTime();
		DateTime recover = now.Date.AddHours(STORY_RECOVER_HOUR);
		// Before 5:00 the latest reset was yesterday's; e.g. at 03:00 the reset point becomes the
		// previous day at 05:00.
		if (now < recover)
		{
			recover = recover.AddDays(-1);
		}
		DateTime updated = DateTimeOffset.FromUnixTimeSeconds(update).LocalDateTime;
		// Counts above the maximum are left as they are; only lower counts are raised.
		if (updated < recover && vitality < STORY_VITALITY_MAX)
		{
			return STORY_VITALITY_MAX;
		}
		return vitality;
	}
}
