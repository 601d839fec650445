/*
 * A tutorial step that waits until the base class sets m_Action, meaning its dialogue is shown. It
 * then hooks the story button so that tapping it stores the first my-page tutorial as done in
 * CHash.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MyPageTutorial1_End : MyPageTutorialObject
{
	private void Start()
	{
		StartCoroutine(WaitAction());
	}

	private IEnumerator WaitAction()
	{
		while(!m_Action)
		{
			yield return null;
		}
		Button btn = transform.FindChild("UIObject/ButtonObject/mypage_btn_story/buttun").GetComponent<Button>();
		btn.onClick.AddListener(() =>
		{
			CHash.Add(chash_key.MYPAGE_TUTORIAL_1, (int)chash_tutorial_mypage.tutorial_1);
		});
	}
}
