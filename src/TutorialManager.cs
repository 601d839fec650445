/*
 * Runs the tutorial as a sequence of eTutorialState steps, with progress stored as an int under
 * PROLOGUE_CLEAR_FLAG in CHash. NowState reads that value, and a missing key counts as step 0.
 * NextTutorial sends the Adjust end event for the current step, stores the next step (capped at
 * End) and calls StartTutorial. StartTutorial then starts the prologue or the scene for that step
 * and sends its own event. OpenTutorialClearPopup marks the clear popup as shown and displays the
 * main character's reward image.
 */
using Core.Base;
using Core.Scene;
using System;
using UnityEngine;

public class TutorialManager : MonoSingleton<TutorialManager> {
	public enum eTutorialState {
		PROLOGUE_01,
		RESOURCE_DOWNLOAD,
		CHARACTER_SELECT,
		SCENARIO,
		End
	};

	/// <summary>
	/// チュートリアルで PROLOGUE_CLEAR_FLAG に書かれる値（終えた段階）
	/// </summary>
	public enum TutorialType {
		TUTORIALTYPE_PROLOGUE = 1,
		TUTORIALTYPE_RESOURCE_DOWNLOAD = 2,
		TUTORIALTYPE_CHARACTER_SELECT = 3,
		TUTORIALTYPE_FINISH_TUTORIAL = 4
	};

	/// <summary>
	/// NowState と比べる段階の区切り：MAX より前ならチュートリアル中
	/// </summary>
	public static class eState {
		public const eTutorialState MAX = eTutorialState.End;
	}

	public void StartTutorial(int state) {
		// The int is cast without a range check, so a value outside the enum matches no case and
		// does nothing, just like End.
		switch((eTutorialState)state){
		case eTutorialState.PROLOGUE_01:
			// zipGetFlg is set for the first two steps and cleared again at SCENARIO.
			ResourceManager.instance.zipGetFlg = true;
			AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.loading01_start);
			EpisodeManager.instance.StartPrologue(Utiles.PROLOGUE_ID_01, true, false);
			break;
		case eTutorialState.RESOURCE_DOWNLOAD:
			ResourceManager.instance.zipGetFlg = true;
			AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.loading02_start);
			CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._Init, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
			break;
		case eTutorialState.CHARACTER_SELECT:
			ResourceManager.instance.unZip();
			TitleScene.EnableVocalBGM(true);
			AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.character_select_start);
			CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._SelectChara, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
			break;
		case eTutorialState.SCENARIO:
			ResourceManager.instance.unZip();
			ResourceManager.instance.zipGetFlg = false;
			AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.tutorial_end);
			CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._MyPage, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
			break;
		case eTutorialState.End:
			break;
		}
	}

	public void NextTutorial() {
		int now = (int)NowState();
		int next = now + 1;
		// The cap keeps the stored step at End; for example, now End (4) gives next 5, which is
		// stored as 4.
		if (next > (int)eTutorialState.End) {
			next = (int)eTutorialState.End;
		}
		switch ((eTutorialState)now) {
		case eTutorialState.PROLOGUE_01:
			AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.prologue_end);
			break;
		case eTutorialState.RESOURCE_DOWNLOAD:
			AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.loading02_end);
			break;
		case eTutorialState.CHARACTER_SELECT:
			AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.character_select_end);
			break;
		}
		// The step is saved before StartTutorial, so NowState reports the new step from this point
		// on.
		CHash.Add(chash_key.PROLOGUE_CLEAR_FLAG, next);
		StartTutorial(next);
	}

	public eTutorialState NowState() {
		// A missing key means no step has finished yet, so the state is PROLOGUE_01 (0).
		int step = 0;
		if (CHash.isExistKey(chash_key.PROLOGUE_CLEAR_FLAG)) {
			step = CHash.Get<int>(chash_key.PROLOGUE_CLEAR_FLAG);
		}
		return (eTutorialState)step;
	}

	public void OnFinishLoadScenario() {
		switch(NowState()) {
		case eTutorialState.End:
			break;
		case eTutorialState.PROLOGUE_01:
			AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.loading01_end);
			AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.prologue_start);
			break;
		case eTutorialState.SCENARIO:
			AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.tutorial01_end);
			break;
		}
	}

	public bool IsOpenTutorialClearPopup() {
		// True only when the flag exists and equals 1, the value OpenTutorialClearPopup writes.
		return CHash.isExistKey(chash_key.TUTORIAL_POPUP_FLAG) && CHash.Get<int>(chash_key.TUTORIAL_POPUP_FLAG) == 1;
	}

	public void OpenTutorialClearPopup(Action onCloseAction = null) {
		// The flag is set before the character and sprite callbacks run.
		CHash.Add(chash_key.TUTORIAL_POPUP_FLAG, 1);
		new CUser().getMainCharacter(this, delegate(CIUserCharacter mainChara) {
			// For example, a main character with id 3 loads img_tutorial_clear_3.
			string name = string.Format("img_tutorial_clear_{0}", mainChara.id);
			CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(name, delegate(Sprite sprite) {
				UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "チュートリアルクリア報酬", string.Empty, (PopupContentBase)null, null, null, false);
				popup.SetContent(popup.UIContentParts.UIPopImage);
				UIPopupImage popupImage = popup.GetContent() as UIPopupImage;
				popupImage.SetImage(sprite);
				// onCloseAction is optional; when it is null, closing runs nothing extra.
				popup.OnCloseAction += delegate(object obj) {
					if (onCloseAction != null) {
						onCloseAction();
					}
				};
			});
		});
	}
}
