/*
 * Runs a my-page tutorial as a chain of step prefabs loaded from Resources for type 0 or 1. Create
 * moves this object under the scene Canvas and the dialogue canvas and character holder under
 * GameMain, then loads the steps. The head of m_TutorialObjectList is the active step and the next
 * one is created ahead of time. AnimUpdate shows each head's text, and when the head reports ACT
 * false it destroys that step and advances. After the last step it destroys everything and records
 * completion in CHash.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MyPageTutorialManager : MonoBehaviour
{
	/// <summary>
	/// Indexed by m_Type, so only 0 and 1 are valid types.
	/// </summary>
	private readonly string[] m_prefab_path = new string[] { "Prefab/MyPageTutorial/Tutorial1", "Prefab/MyPageTutorial/Tutorial2", };

	/// <summary>
	/// Holds one entry per step, indexed by m_ActNum. An empty entry means the step shows no
	/// dialogue, and AnimStart marks it ready at once.
	/// </summary>
	private string[] TextList1 = new string[]
	{
		"遊び方の説明をするね。\n毎日ストーリーを読む、\nたったこれだけだよ。",
		string.Empty,
		"チケットは毎朝5時に回復するよ。\nただし、５枚以上は増えないから、\n毎日全部使い切った方がいいよ。",
		"早速、ストーリーを読んでみようか。",
		string.Empty,
	};

	private string[] TextList2 = new string[]
	{
		"ストーリーの読み方、分かったか？\n一気に読みたい場合は、\n「shop」でチケットを買うといい。",
		string.Empty,
		"そういえば「選択肢」が出ただろ？\nエンディングに大きく関わるから、\n慎重に選ぶことだな。",
		"あと、自分の攻略情報は\n「Status」で確認することだな。",
		"キャラクターと迎えたエンディング、\n現在どの話を進めているか\nここで確認しろよ。",
		string.Empty,
		string.Empty,
		"あと、説明していないのは…\n獲得したイラストだな。",
		string.Empty,
		"この「Menu」の中に\n「Album」ってのがあるから\nそれを確認しろよ。",
		"説明は以上だ。\n分からないことがあったら\n「Menu」の「サポート」を見ればいい。",
		"じゃあ、頑張れよ。\nお前の初めての経験\nどんなやつなんだろうな、なんてな。",
	};

	public GameObject _chara_obj;
	public Canvas _canvas;
	public bool _debug;
	public int _number;

	private List<MyPageTutorialObject> m_TutorialObjectList;
	private MyPageTutorialObject[] m_TutoObjArray;

	/// <summary>
	/// True from Create until the first step's wait loop has passed.
	/// </summary>
	private bool m_Load = false;
	public bool LOAD
	{
		get { return m_Load; }
	}

	// Tutorialの種類
	private int m_Type;

	private int m_ObjectNum;
	private int m_ActNum;
	private void Start()
	{
		if(_debug && _number <= 1)
		{
			Create(_number);
		}
	}

	public void Create(int number)
	{
		m_Load = true;
		Transform canvas = GameObject.Find("Canvas").transform;
		transform.SetParent(canvas);
		GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		GetComponent<RectTransform>().sizeDelta = Vector2.zero;
		transform.localScale = Vector3.one;

		m_Type = number;
		m_TutorialObjectList = new List<MyPageTutorialObject>();
		GameObject game_main = GameObject.Find("GameMain");
		if(game_main == null)
		{
			Debug.LogError("オブジェクトが見つかりません");
			// Passing this removes only this component, not its GameObject.
			DestroyObject(this);
			return;
		}
		_canvas.transform.SetParent(game_main.transform);
		_canvas.transform.localPosition = Vector3.zero;
		_canvas.transform.localScale = Vector3.one;
		m_ActNum = 0;

		_chara_obj.transform.SetParent(game_main.transform);
		_chara_obj.transform.localPosition = Vector3.zero;
		_chara_obj.transform.localScale = Vector3.one;

		SetObject();
	}

	private void SetObject()
	{
		// The array order returned here is the step order used by m_ActNum.
		m_TutoObjArray = Resources.LoadAll<MyPageTutorialObject>(m_prefab_path[m_Type]);
		m_ObjectNum = m_TutoObjArray.Length;

		CreateObject(m_ActNum);
		if(m_ObjectNum > m_ActNum)
		{
			CreateObject(m_ActNum + 1);
		}
		StartCoroutine(AnimUpdate());
	}

	private IEnumerator AnimUpdate()
	{
		while(!m_TutorialObjectList[0].LOADING)
		{
			yield return null;
		}
		m_Load = false;
		// Text starts only after the scene's black cover has gone.
		while(SceneManager.instance.SceneBlack.activeSelf)
		{
			yield return null;
		}

		string message = string.Empty;
		switch(m_Type)
		{
			case 0:
				message = TextList1[m_ActNum];
				break;
			case 1:
				message = TextList2[m_ActNum];
				break;
		}

		StartAnimation(message);
		bool isUpdate = true;
		while(isUpdate)
		{
			yield return null;

			// A step ends when it reports ACT false, which its Tap sets only once its dialogue has
			// started.
			if(!m_TutorialObjectList[0].ACT)
			{
				var destroy_object = m_TutorialObjectList[0].gameObject;
				m_TutorialObjectList[0].Finalzie();
				// Removing the head makes the step created ahead of time the new head.
				m_TutorialObjectList.Remove(m_TutorialObjectList[0]);

				DestroyImmediate(destroy_object);

				m_ActNum++;
				if(m_TutorialObjectList.Count > 0)
				{
					// Waits for the new head's character to finish loading before showing its
					// text.
					while(m_TutorialObjectList[0].LOADING)
					{
						yield return null;
					}

					switch(m_Type)
					{
						case 0:
							message = TextList1[m_ActNum];
							break;
						case 1:
							message = TextList2[m_ActNum];
							break;
					}

					StartAnimation(message);

					// Keeps one step created ahead. With 3 steps, moving to step 1 creates step 2;
					// moving to step 2 (2 < 2 is false) creates nothing.
					if(m_ActNum < m_ObjectNum - 1)
					{
						CreateObject(m_ActNum + 1);
					}
				}
				else
				{
					// Last step done: the character holder, dialogue canvas and this manager are
					// destroyed, and this type's completion key is stored.
					DestroyImmediate(_chara_obj.gameObject);
					DestroyImmediate(_canvas.gameObject);
					DestroyImmediate(gameObject);
					switch(m_Type)
					{
						case 0:
							CHash.Add(chash_key.MYPAGE_TUTORIAL_1, (int)chash_tutorial_mypage.tutorial_1);
							break;
						case 1:
							CHash.Add(chash_key.MYPAGE_TUTORIAL_2, (int)chash_tutorial_mypage.tutorial_1);
							// AdjustEvent アトリビューション計測点
							AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.tutorial02_end);
							break;
					}
					yield break;
				}
			}
		}
	}

	private void CreateObject(int number)
	{
		MyPageTutorialObject obj = Instantiate(m_TutoObjArray[number]);
		obj.Create(_chara_obj.transform);
		m_TutorialObjectList.Add(obj);
	}

	private void StartAnimation(string message)
	{
		// Before its animation starts, the head is placed at the scene Canvas origin with zero
		// size delta and unit scale.
		m_TutorialObjectList[0].transform.SetParent(GameObject.Find("Canvas").transform);
		m_TutorialObjectList[0].GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		m_TutorialObjectList[0].GetComponent<RectTransform>().sizeDelta = Vector2.zero;
		m_TutorialObjectList[0].transform.localScale = Vector3.one;
		m_TutorialObjectList[0].AnimStart(message, _canvas.transform);
	}
}
