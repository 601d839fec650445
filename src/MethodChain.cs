using System;

/// <summary>
/// null でなければ処理をつなぐ
/// </summary>
public static class MethodChain
{
	/// <summary>
	/// target が null でなければ action を実行して target を返す
	/// </summary>
	public static T Chain<T>(T target, Action<T> action) where T : class
	{
		if (target != null)
		{
			action(target);
		}
		return target;
	}
}
