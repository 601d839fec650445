/*
 * Caches the Transform and RectTransform on first access so that later reads skip the component
 * lookup. A cache field is filled again whenever its stored reference compares as null.
 */
using UnityEngine;

namespace Core.Base
{
	/// <summary>
	/// transform / RectTransform をキャッシュする MonoBehaviour
	/// </summary>
	public class CachedMonoBehaviour : MonoBehaviour
	{
		private Transform m_CachedTransform;
		private RectTransform m_CachedRectTransform;

		public Transform cachedTransform
		{
			get
			{
				if (m_CachedTransform == null)
				{
					m_CachedTransform = transform;
				}
				return m_CachedTransform;
			}
		}

		public RectTransform cachedRectTransform
		{
			get
			{
				if (m_CachedRectTransform == null)
				{
					// On an object that has no RectTransform this stays null, so every access
					// repeats GetComponent.
					m_CachedRectTransform = GetComponent<RectTransform>();
				}
				return m_CachedRectTransform;
			}
		}
	}
}
