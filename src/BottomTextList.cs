/*
 * Holds in-game hint texts in two static string arrays, each paired with an enum. Each enum
 * member's position matches the array entry at the same index, so casting a member to int picks
 * its text. The lookup itself is not done here; callers index the arrays directly.
 */
using UnityEngine;
using Core;
using ConnectData;

public static class BottomTextList
{
    #region events
	/// <summary>
	/// Members take the default values 0 to 23 in declaration order, one for each entry of
	/// BottomMesList. Inserting or reordering a member here without the same change in the array
	/// shifts every later message.
	/// </summary>
	public enum eBottomMesId
	{
		RoomEditMode,
		RoomSaleMode,
		BuyHarlemText,
		HarlemText,
		MISSION_AVATER_TEXT,
		MISSION_TALK_TEXT,
		MISSION_GAME_TEXT,
		TalkText,
		TalkTopText,
		AlbumText,
		ItemText,	
		ShopText	,
		AvaterShop	,
		InteriorShop,
		ItemShop	,	
		JewelShop	,
		MonthlyFeeShop,
		StoryTicketShop,
        GACHA_TEXT_INFOMATION,
        GACHA_TEXT_TOP_INFOMATION,
		GAME_TOP_TEXT_INFOMATION,
        PRESENT_TEXT_INFOMATION,	
        ClosetPutonMode,
        ClosetSaleMode,
    }

	/// <summary>
	/// Seven members, values 0 to 6, matched by position to the seven entries of
	/// EventBottomMesList.
	/// </summary>
	public enum eEventBottonMesID
    {
		EVENT_SHOP_TOP_INFOMATION,
        EVENT_SHOP_ITEM_INFOMATION,
        EVENT_GAME_TOP_INFOMATION,
        EVENT_AVATER_MISSION,
        EVENT_GAME_MISSION,
		EVENT_SPECIAL_FAVOR,
		EVENT_SELECT_CLEAR,
	}

	/// <summary>
	/// Indexed by (int)eBottomMesId. For example, (int)eBottomMesId.AlbumText is 9, which selects
	/// the entry marked //9, so the trailing index comments must stay in step with the enum.
	/// </summary>
	public static string[] BottomMesList =
	{
		"配置替えしたい時は、インテリアアイテムを長押しすることで簡単に変更できるよ！", 	  //0
		"インテリアを売却すると、「スター」を獲得することができるよ。売却したインテリアは元に戻すことができないから気をつけてね！",	//1
		"ハーレムモード突入！カレに触れるだけでココでしか聞けないボイスをGET。ハーレムモードはAlbumから何度でも聞くことができるからお得だね♪",	//2 
		"カレの身体、カレの髪、カレの胸、カレの顔……触れるだけでカレの声が聞けちゃうよ。レアボイスが2種類あるから探してみてね！",	//3
		"Mission発生だね。Special Dressingでクリアすると、今しか見れないMen’s Storyが見れるんだよ。女子トークならぬ、男子トークってことだよ。",	//4
		"Mission発生だね。カレとたくさんおしゃべりして、親密度を上げるとクリアできるよ。カレとの距離が早く近づくといいね。",	//5
		"Mission発生だね。同じキャラの顔を3つ以上なぞってね。攻略キャラをたくさんなぞって消すと、いいことがあるよ～。",		//6
		"「相槌」打つタイミングによって獲得Ptが変わるよ。同じ会話だからといって、油断は禁物だね！いろんな場所で「相槌」してみてね。",//7
		"「！」マークの付いてるキャラとの親密度を上げると、攻略キャラのカレ目線ストーリーが開放されるよ。「mission」マークのキャラの親密度を上げると「Mission Clear」できるよ。",//8
		"ストーリーとアニメーションスチルが保存されてるよ。カレとの思い出を振り返りたい時に、開いてみてね。素敵な思い出でAlbumをいっぱいにしてね！",	//9
		"所持しているアイテムが表示されているよ。アイテム購入の前に一度確認するといいね。",	//10
		"ゲーム進行に必要なモノがすべて揃っているよ！オマケ付きのアイテムを購入するなど、ゲームをうまく進めてみてね。",//11
		"アナタとカレのアバターを購入できるよ。お揃いの服や、お互いの個性を活かしたファッションにこだわってみたり、他の友達に自慢してみよう！",//12
		"Room（お部屋）に配置するインテリアを購入することができるよ。お部屋に遊びに来たカレの反応が楽しみだね。",//13
		"ゲーム進行に必要なアイテムが購入できるよ。ゲーム進行で困ったときは、アイテムを使用するとうまく進めることもあるよ。",//14
		"Jewel（ジュエル）は、アバター、インテリア、アイテム購入や、ガチャを引いたりする時に持ってると便利だよ。オマケ付きを購入してゲームをうまく進めてみてね。",//15
		"月額課金ショップです",//16
		"1枚で1Episodeを進めることができます。カレとの恋をどんどん進めたいアナタにはオススメのアイテムだよ！",//17
        "",//18
        "",//19
		"称号は全部で10ランクあるよ。最上級の称号を目指してがんばって！きっと、カレらもあなたに早く近づきたいと思っているよ。",//20
		"受け取ってないアイテムがあったら、受け取ってね。ゲーム進行に有利になるはずだよ。既に受け取ってるものも確認できるから、気になったら見てみてね。",//21
		"アナタとカレのアバターをコーディネートできるよ。お揃いに着替えてみたり、お互いの個性を活かしたファッションにこだわってみたり、他の友達に自慢してみよう！",	//22
		"アバターを売却すると、「スター」を獲得することができるよ。売却したアバターは元に戻すことができないから気をつけてね！",	//23

	};

	/// <summary>
	/// Indexed by (int)eEventBottonMesID. For example, EVENT_SPECIAL_FAVOR is 5 and picks the sixth
	/// line, while an index of 7 or more throws IndexOutOfRangeException.
	/// </summary>
	public static string[] EventBottomMesList =
	{
		"イベント専用のアイテムが購入できるよ！イベントのみでしか使えないから気を付けてね！",
		"お得なセットアイテムの中身はゴージャス！早期クリアを目指してね。",
		"イベント限定のGameだよ。カレアバターとインテリアをたくさん持っていると高得点が出やすいよ♪",
		"Mission発生だね。ジュエルかスターで購入してストーリーを先に進めよう！",
		"Mission発生だね。同じキャラの顔を３つ以上なぞってね。たくさんキャラを消そう♪",
		"イベントの各特典を確認しよう♪ここでしか手に入らないアイテムばかりだからコンプ目指してね！",
		"「Happy End」と「Normal End」のどちらかに進もう！「Normal End」はアバターやスチルがもらえないから",
	};
    #endregion
}
