namespace Core.Base
{
	/// <summary>
	/// transform をキャッシュするシングルトン
	/// </summary>
	public abstract class CachedMonoSingleton<T> : MonoSingleton<T> where T : CachedMonoSingleton<T>
	{
	}
}
