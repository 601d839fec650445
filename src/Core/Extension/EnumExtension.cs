using System;

namespace Core.Extension
{
	/// <summary>
	/// enum の拡張
	/// </summary>
	public static class EnumExtension
	{
		/// <summary>
		/// 要素数
		/// </summary>
		public static int GetEnumNum<T>()
		{
			return Enum.GetValues(typeof(T)).Length;
		}

		/// <summary>
		/// 数値を enum にする
		/// </summary>
		public static T IndexToEnum<T>(int index)
		{
			return (T)Enum.ToObject(typeof(T), index);
		}

		/// <summary>
		/// 名前の文字列を enum にする
		/// </summary>
		public static T StringToEnum<T>(this string name)
		{
			return (T)Enum.Parse(typeof(T), name);
		}
	}
}
