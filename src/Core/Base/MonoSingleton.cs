/*
 * Keeps one instance of T per type. The instance getter finds an existing one in the scene or
 * creates a GameObject for it. Awake claims the static slot and removes any later duplicate, and
 * OnDestroy releases the slot. Subclasses put their setup and teardown in OnInitialize and
 * OnFinalize, which run only for the instance that holds the slot.
 */
using UnityEngine;

namespace Core.Base
{
	/// <summary>
	/// シングルトンの MonoBehaviour。シーンにあればそれを、なければ新しく作って返す
	/// </summary>
	public abstract class MonoSingleton<T> : CachedMonoBehaviour where T : MonoSingleton<T>
	{
		private static T s_Instance;

		public static T instance
		{
			get
			{
				if (s_Instance == null)
				{
					s_Instance = Object.FindObjectOfType<T>();
					if (s_Instance == null)
					{
						// Awake が s_Instance を設定して OnInitialize を呼ぶ（Awake を隠したクラスはここで設定）
						T created = new GameObject(typeof(T).Name).AddComponent<T>();
						if (s_Instance == null)
						{
							s_Instance = created;
						}
					}
				}
				return s_Instance;
			}
		}

		protected virtual void Awake()
		{
			if (s_Instance != null && s_Instance != this)
			{
				// Only the duplicate component is destroyed; its GameObject and any other
				// components on it remain.
				Destroy(this);
				return;
			}
			s_Instance = (T)this;
			OnInitialize();
		}

		protected virtual void OnDestroy()
		{
			if (s_Instance == this)
			{
				OnFinalize();
				// Clearing the slot lets the next access to instance find or create a fresh
				// object.
				s_Instance = null;
			}
		}

		/// <summary>
		/// 生成時に1回呼ばれる
		/// </summary>
		protected virtual void OnInitialize()
		{
		}

		/// <summary>
		/// 破棄時に1回呼ばれる
		/// </summary>
		protected virtual void OnFinalize()
		{
		}
	}
}
