using UnityEngine;

namespace Core.Sound
{
	/// <summary>
	/// 再生する BGM の情報（本体の BGM やアセットバンドルから読んだ BGM）
	/// </summary>
	public class BgmInfo
	{
		public string name;
		public AudioClip clip;

		public BgmInfo(string name, AudioClip clip)
		{
			this.name = name;
			this.clip = clip;
		}
	}
}
