/*
 * Holds the three UI root transforms that AppManager parents its content under. Each getter
 * returns the assigned value or, when that is null or destroyed, searches the scene by path and
 * logs an error if nothing is found.
 */
using UnityEngine;

/// <summary>
/// アプリのUI
/// </summary>
public class AppUI
{
	private RectTransform _app;
	/// <summary>
	/// Appリソース
	/// </summary>
	/// <value>The app.</value>
	public RectTransform App
	{
		get
		{
			if(_app == null)
			{
				// The ?. skips GetComponent when GameObject.Find returns null, leaving _app null
				// for the error log; the other two roots work the same way.
				_app = GameObject.Find("UI/App")?.GetComponent<RectTransform>();
				if(_app == null)
				{
					Debug.LogError("UI/Appが見つかりません");
				}
			}
			return _app;
		}
		set
		{
			_app = value;
		}
	}

	private RectTransform _system;
	/// <summary>
	/// Sysemリソース
	/// </summary>
	/// <value>The system.</value>
	public RectTransform System
	{
		get
		{
			if(_system == null)
			{
				_system = GameObject.Find("UI/System")?.GetComponent<RectTransform>();
				if(_system == null)
				{
					Debug.LogError("UI/Systemが見つかりません");
				}
			}
			return _system;
		}
		set
		{
			_system = value;
		}
	}

	private RectTransform _scene;
	/// <summary>
	/// Sceneリソース
	/// </summary>
	/// <value>The scene.</value>
	public RectTransform Scene
	{
		get
		{
			if(_scene == null)
			{
				_scene = GameObject.Find("UI/Scene")?.GetComponent<RectTransform>();
				if(_scene == null)
				{
					Debug.LogError("UI/Sceneが見つかりません");
				}
			}
			return _scene;
		}
		set
		{
			_scene = value;
		}
	}
}
