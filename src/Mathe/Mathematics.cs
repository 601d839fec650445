/*
 * Static helpers that turn version strings into comparable integers and test whether the local
 * time lies within an optional date range.
 */
using System;

namespace Mathe
{
	/// <summary>
	/// 数値・日付の計算
	/// </summary>
	public static class Mathematics
	{
		/// <summary>
		/// バージョン文字列を比較できる整数にする（各桁 2 桁ずつ: "1.0.1" → 10001）。
		/// 区切りのない数字はそのままの値になるので、この値を文字列にして保存したものも読み戻せる
		/// </summary>
		public static int GetVersion2int(string version)
		{
			string[] parts = version.Split('.');
			int value = 0;
			for (int i = 0; i < parts.Length; i++)
			{
				value = value * 100 + int.Parse(parts[i]);
			}
			// 桁の少ない "1.2" は "1.2.0" と同じ値にする
			for (int i = parts.Length; i > 1 && i < 3; i++)
			{
				// For "1.2", the first loop gives 102 and one pass here makes 10200, equal to
				// "1.2.0". A single part such as "10001" skips this loop.
				value *= 100;
			}
			return value;
		}

		/// <summary>
		/// 今が期間内（from 以降、to より前）か。空の端は期限なし
		/// </summary>
		public static bool CheckDate(string from, string to)
		{
			// Both bounds are parsed with DateTime.Parse and compared against local time.
			DateTime now = DateTime.Now;
			if (!string.IsNullOrEmpty(from) && now < DateTime.Parse(from))
			{
				return false;
			}
			if (!string.IsNullOrEmpty(to) && now >= DateTime.Parse(to))
			{
				return false;
			}
			return true;
		}
	}
}
