/*
 * Popup content for entering the heroine's last and first name. Start sets the labels and wires
 * the random-name button. It also trims each input to four characters when editing ends, and loads
 * the last-name and first-name master lists that RandomName draws from. SetName prefills both
 * fields. OnClose returns GetNames: a two-element array with the first name at index 0 and the
 * last name at index 1, or null when either name is empty or contains a space.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FirstPlayerName : PopupContentBase
{

	const int MaxLastNameInput = 4;
	const int MaxFirstNameInput = 4;

    //Inputラスト名にアタッチ
    InputField m_LastNameInput = null;
    /// <summary>
    /// Looks up the InputField on the LastNameBase child once and reuses the cached value
    /// afterwards.
    /// </summary>
    InputField LastNameInput { get{ if(m_LastNameInput == null){ m_LastNameInput = this.transform.FindChild("LastNameBase").GetComponent<InputField>(); } return m_LastNameInput; } }
    //Inputファースト名にアタッチ
    InputField m_FirstNameInput = null;
    InputField FirstNameInput { get{ if(m_FirstNameInput == null){ m_FirstNameInput = this.transform.FindChild("FirstNameBase").GetComponent<InputField> (); } return m_FirstNameInput; } }

	public Text LastNameText;
	public Text FirstNameText;
	public Text Txt_Message1;
	public Text Txt_Randam;

	//ポップアップにセットするコントロールの場合必ず定義
	public override float ContentHeight
	{
		//ヒロイン名変更ポップアップのサイズ調整
		get{ return 700.0f; }
	}


	void Start () {
		LastNameText.text = "苗字";
		FirstNameText.text = "名前";
		Txt_Message1.text = "※彼から呼ばれたい名前を登録してください。\n" +
							"※苗字や名前はストーリー中、彼から呼ばれることがあります。\n" +
							"※苗字や名前は登録後もいつでも変更可能です。\n" +
							"※本名、メアド、電話番号など個人情報や個人の特定につながる情報は入力しないでください";
		Txt_Randam.text = "ヒロイン名おまかせ";

		this.transform.FindChild("Btn_RandamName").GetComponent<Button>().onClick.AddListener(delegate(){
			RandomName();
		});

        //ラスト名
        LastNameInput.onEndEdit.AddListener(delegate(string mes){
            //指定文字数より多い場合は指定文字数までをセット
            if (mes.Length > MaxLastNameInput)
            {
                // onEndEdit runs after editing finishes, so a longer entry is cut back; for
                // example, a five-character name keeps its first four characters.
                LastNameInput.text = mes.Substring(0, MaxLastNameInput);
            }
        });
        //ファースト名
        FirstNameInput.onEndEdit.AddListener(delegate(string mes){
            //指定文字数より多い場合は指定文字数までをセット
            if (mes.Length > MaxFirstNameInput)
            {
                FirstNameInput.text = mes.Substring(0, MaxFirstNameInput);
            }
        });

		// LastNames and FirstNames stay null until they are filled here, so RandomName depends on
		// Start having run.
		List<CIMstLastName> LastNameList = DataControllerBase.GetMasterLastName(this, null);

		LastNames = new List<string>();

		foreach( CIMstLastName LN in LastNameList )
		{
			LastNames.Add(LN.name);
		}

		List<CIMstFirstName> FirstNameList = DataControllerBase.GetMasterFirstName(this, null);

		FirstNames = new List<string>();
		
		foreach( CIMstFirstName FN in FirstNameList )
		{
			FirstNames.Add(FN.name);
		}
	}


	// ログインIDから表示文字にセット
    public void SetName(string lastName, string firstName)
    {
        LastNameInput.text = lastName;
        FirstNameInput.text = firstName;
    }

	List<string> FirstNames;
	List<string> LastNames;
	void RandomName()
	{
		// Random.Range with int bounds excludes the upper bound, so with 3 names the index is 0, 1
		// or 2.
		int lastIndex = Random.Range(0,LastNames.Count);
		var LastName = LastNames[lastIndex];
		LastNameInput.text = LastName;
		// Writes the displayed child Text as well as the field value.
		LastNameInput.transform.FindChild("Text").GetComponent<Text>().text = LastName;

		int firstIndex = Random.Range(0,FirstNames.Count);
		var FirstName = FirstNames[firstIndex];
		FirstNameInput.text = FirstName;
		FirstNameInput.transform.FindChild("Text").GetComponent<Text>().text = FirstName;
	}

	//ポップアップ閉じるときのデータ取得
	public override object OnClose()
	{
		return GetNames();
	}

	/// <summary>
	/// Inputに入力された名前取得（引数なし）
	/// 
	/// 使用方法↓↓↓
	/// var Names = コンポーネント変数名.GetNames();
	/// var FirstName = Names[0]
	/// var LastName = Names[1]
	/// 使用方法↑↑↑
	/// </summary>
	/// <returns>The names.</returns>
	public string[] GetNames()
	{

		string[] names = new string[2];

		if (FirstNameInput.text == string.Empty || LastNameInput.text == string.Empty)
		{
			return null;
		}
		else if(FirstNameInput.text.IndexOf(" ") >= 0 || FirstNameInput.text.IndexOf("　") >= 0 ||
			LastNameInput.text.IndexOf(" ") >= 0 || LastNameInput.text.IndexOf("　") >= 0)
		{
			// Both the ASCII space and the full-width space make the whole result null.
			return null;
		}
		else
		{
			names[0] = FirstNameInput.text;
			names[1] = LastNameInput.text;
		}
		return names;
	}
}
