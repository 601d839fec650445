// Stand-in for the first scene (level 0) that Unity would load: the AppManager object with its
// camera and UI layers, and the scene system (SceneManager on the scene layer, whose Start loads
// 00_Logo), and the UI managers (UIManager's prefabs, UIPartsManager). Scenes are not written; the host
// builds what this one holds.
using Core;
using Core.Scene;
using UnityEngine;

namespace Player
{
	public static class FirstScene
	{
		public static void Build(int level)
		{
			Engine.SceneObject("StartCore").AddComponent<StartCore>();
			GameObject app = Engine.SceneObject("AppManager");
			Engine.SceneObject("Main Camera", app.transform).AddComponent<ScalableCamera>();
			GameObject ui = Engine.SceneObject("UI", app.transform);
			Engine.SceneObject("App", ui.transform);
			Engine.SceneObject("System", ui.transform);
			GameObject scene = Engine.SceneObject("Scene", ui.transform);
			GameObject core = Engine.SceneObject("Core", ui.transform);
			// The debug button (its panel prefab comes from the prefab table) on the UI canvas; AppManager shows it in debug builds.
			ui.AddComponent<Canvas>();
			GameObject debugButton = Engine.SceneObject("DebugButton", core.transform);
			debugButton.SetActive(false);
			debugButton.AddComponent<UnityEngine.UI.Button>();
			debugButton.AddComponent<DebugButton>();
			// A debug build's first scene also holds the game speed slider.
			if (Utiles.debug) app.AddComponent<DebugSpeed>();
			Engine.SceneObject("FPS", core.transform).SetActive(false);
			Engine.SceneObject("SceneAccessoryManager", core.transform).AddComponent<SceneAccessoryManager>();
			Engine.SceneObject("ChangeSceneManager").AddComponent<ChangeSceneManager>();
			// The UI's prefabs (popup window, mask, buttons, popup contents): prefab assets are not on the screen.
			GameObject uiManager = Engine.SceneObject("UIManager");
			uiManager.AddComponent<UIManager>();
			uiManager.SetActive(false);
			Engine.SceneObject("UIPartsManager").AddComponent<UIPartsManager>();
			// Its SceneBlack placeholder is the scene layer's child "SceneBlack".
			scene.AddComponent<SceneManager>();
			app.AddComponent<AppManager>();
		}
	}
}
