/*
 * Popup content for changing the heroine's name and for showing or asking for a birthday. Start
 * sets the labels, wires the random-name button, trims each name to four characters when editing
 * ends, and loads the master name lists that RandomName draws from. SetBirthDay switches between
 * the entry panel and the display panel and sets PoupHeight, which ContentHeight returns. If the
 * height is read before SetBirthDay runs, it is the default 400. OnClose returns the first and
 * last name as a two-element array, or null if either is empty or contains a space.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SetPlayerName : PopupContentBase
{

	const int MaxLastNameInput = 4;
	const int MaxFirstNameInput = 4;

    //Inputラスト名にアタッチ
    InputField m_LastNameInput = null;
    /// <summary>
    /// Paths sit under PlayerNameBase, and the lookup result is cached after the first call.
    /// </summary>
    InputField LastNameInput { get{ if(m_LastNameInput == null){ m_LastNameInput = this.transform.FindChild("PlayerNameBase/LastNameBase").GetComponent<InputField>(); } return m_LastNameInput; } }
    //Inputファースト名にアタッチ
    InputField m_FirstNameInput = null;
    InputField FirstNameInput { get{ if(m_FirstNameInput == null){ m_FirstNameInput = this.transform.FindChild("PlayerNameBase/FirstNameBase").GetComponent<InputField> (); } return m_FirstNameInput; } }

	public Text LastNameText;
	public Text FirstNameText;
	public Text Txt_Message1;
	public Text Txt_Message2;
	public Text Txt_Randam;

	public GameObject SetUserBirthday;
	public GameObject AlreadyUserBirthday;
	public Button BtnCheckBirthDayAgree;

	/// <summary>
	/// Stays 400 until SetBirthDay replaces it with 600 or 450.
	/// </summary>
	public float PoupHeight = 400.0f;
	public bool CheckBirthDayAgreeFlg = true;

	//ポップアップにセットするコントロールの場合必ず定義
	public override float ContentHeight
	{
		get{ return PoupHeight; }
	}


	void Start () {
		LastNameText.text = "苗字";
		FirstNameText.text = "名前";
		Txt_Message1.text = "※彼から呼ばれたい名前を登録してください。\n" +
							"※苗字や名前はストーリー中、彼から呼ばれることがあります。\n" +
							"※苗字や名前は登録後もいつでも変更可能です。\n" +
							"※本名、メアド、電話番号など個人情報や個人の特定につながる情報は入力しないでください";
		Txt_Message2.text = "登録情報を変更しますか？";
		Txt_Randam.text = "ヒロイン名おまかせ";

		this.transform.FindChild("PlayerNameBase/Btn_RandamName").GetComponent<Button>().onClick.AddListener(delegate(){
			RandomName();
		});

        //ラスト名
        LastNameInput.onEndEdit.AddListener(delegate(string mes){
            //指定文字数より多い場合は指定文字数までをセット
            if (mes.Length > MaxLastNameInput)
            {
                // For example, a five-character entry keeps only its first four characters.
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

		// Fills the lists that RandomName indexes; they are null before Start.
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

	public void SetBirthDay(string BirthDay)
	{
		// A null or empty birthday shows the entry panel and enlarges the popup to 600.
		if( string.IsNullOrEmpty(BirthDay))
		{
			AlreadyUserBirthday.gameObject.SetActive(false);
			SetUserBirthday.gameObject.SetActive(true);
			//ポップアップの高さ設定
			PoupHeight = 600.0f;
		}else{
			AlreadyUserBirthday.gameObject.SetActive(true);
			SetUserBirthday.gameObject.SetActive(false); 
			// Expects month/day order; for example, "04/09" gives 誕生日 4月 9日. A missing part or a
			// non-numeric part throws.
			string[] Birth = BirthDay.Split(char.Parse("/"));
			int month = int.Parse(Birth[0]);
			int day = int.Parse(Birth[1]);
			AlreadyUserBirthday.GetComponentInChildren<Text>().text = "誕生日 "+month+"月 "+day+"日";
			//ポップアップの高さ
			PoupHeight = 450.0f;
		}
	}

	List<string> FirstNames;
	List<string> LastNames;
	void RandomName()
	{
		// The upper bound is excluded, so with 3 names the index is 0, 1 or 2.
		int lastIndex = Random.Range(0,LastNames.Count);
		var LastName = LastNames[lastIndex];
		LastNameInput.text = LastName;
		LastNameInput.transform.FindChild("Text").GetComponent<Text>().text = LastName;

		int firstIndex = Random.Range(0,FirstNames.Count);
		var FirstName = FirstNames[firstIndex];
		FirstNameInput.text = FirstName;
		FirstNameInput.transform.FindChild("Text").GetComponent<Text>().text = FirstName;
	}

	//ポップアップ閉じるときのデータ取得
	public override object OnClose()
	{
		
		string[] names = new string[2];
		
		if (FirstNameInput.text == string.Empty || LastNameInput.text == string.Empty)
		{
			return null;
		}
		else if(FirstNameInput.text.IndexOf(" ") >= 0 || FirstNameInput.text.IndexOf("　") >= 0 ||
		        LastNameInput.text.IndexOf(" ") >= 0 || LastNameInput.text.IndexOf("　") >= 0)
		{
			// Both ASCII spaces and full-width spaces are rejected.
			return null;
		}
		else
		{
			// Order is first name, then last name, the same as FirstPlayerName.GetNames.
			names[0] = FirstNameInput.text;
			names[1] = LastNameInput.text;
		}
		return names;
	}


}
