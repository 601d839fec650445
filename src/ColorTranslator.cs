using System.Globalization;
using UnityEngine;

/// <summary>
/// HTML の色表記を Color にする
/// </summary>
public static class ColorTranslator
{
	/// <summary>
	/// "#RGB", "#RRGGBB", "#RRGGBBAA"（# は省略可）を Color にする
	/// </summary>
	public static Color FromHtml(string html)
	{
		string hex = html.TrimStart('#');
		if (hex.Length == 3)
		{
			hex = new string(new char[] { hex[0], hex[0], hex[1], hex[1], hex[2], hex[2] });
		}
		if (hex.Length == 6)
		{
			hex += "FF";
		}
		uint value = uint.Parse(hex, NumberStyles.HexNumber);
		return new Color((value >> 24) / 255f, ((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f, (value & 0xFF) / 255f);
	}
}
