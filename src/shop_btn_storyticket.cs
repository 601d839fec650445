/*
 * Button handler that fades to the story ticket shop scene with ALLDestory, making the same
 * ChangeScene call as ShopMain.Click_Ticket.
 */
using UnityEngine;


/// <summary>
/// ジェムショップシーンに遷移する処理
/// </summary>
public class shop_btn_storyticket : MonoBehaviour {
	public void Button_Click()
	{
		SceneManager.instance.ChangeScene(SceneList.eScene._ShopStoryTicket ,Core.Scene.ChangeSceneManager.eChangeType.Fade , SceneManager.ChangeType.ALLDestory, true);
	}
}
