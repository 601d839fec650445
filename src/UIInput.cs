using UnityEngine.UI;

/// <summary>
/// 文字を入力するポップアップの中身。入力欄は子 "InputField"、案内文は子 "Message"
/// </summary>
public class UIInput : PopupContentBase
{
	private InputField m_Input;

	private InputField input
	{
		get
		{
			if (m_Input == null)
			{
				m_Input = cachedTransform.FindChild("InputField").GetComponent<InputField>();
			}
			return m_Input;
		}
	}

	/// <summary>
	/// 入力された文字
	/// </summary>
	public string InputValue
	{
		get { return input.text; }
	}

	/// <summary>
	/// 入力できる文字の種類
	/// </summary>
	public void SetInputType(InputField.ContentType type)
	{
		input.contentType = type;
	}

	/// <summary>
	/// 案内文を設定する
	/// </summary>
	public void SetMessage(string message)
	{
		cachedTransform.FindChild("Message").GetComponent<Text>().text = message;
	}
}
