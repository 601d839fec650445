/// <summary>
/// Resolves an eScene value to a path under Scene/ by indexing ScenePathTable with the enum's
/// integer value, which counts up from zero in declaration order. Enum and array must therefore
/// stay in the same order.
/// </summary>
public static class SceneList
{
    public static string[] ScenePathTable = new string[]
    {
        "Scene/00_Logo",
"Scene/01_Title",
"Scene/02_MyPage",
"Scene/03_Room",
"Scene/04_Story",
"Scene/04_StoryResult",
"Scene/04_StoryClear",
"Scene/06_Album",
"Scene/07_Item",
"Scene/08_ShopStoryTicket",
"Scene/09_Gacha_Top",
"Scene/10_MiniGame_Top",
"Scene/13_Init",
"Scene/14_Present",
"Scene/15_closet",
"Scene/17_SwitchChara",
"Scene/19_OpeningMovie",
"Scene/20_SelectChara",
"Scene/93_APITest",
"Scene/96_SoundTest",
"Scene/97_StillTest",
"Scene/98_ScriptCheck",
"Scene/99_Test",
    };

    public enum eScene
    {
        _Logo = 0,
_Title,
_MyPage,
_Room,
_Story,
_StoryResult,
_StoryClear,
_Album,
_Item,
_ShopStoryTicket,
_Gacha_Top,
_MiniGame_Top,
_Init,
_Present,
_closet,
_SwitchChara,
_OpeningMovie,
_SelectChara,
_APITest,
_SoundTest,
_StillTest,
_ScriptCheck,
_Test,
    }

    public static string GetScenePath(eScene scene)
    {
        // _Room is 3, giving "Scene/03_Room"; the number prefixes in the paths are not the
        // indexes.
        return ScenePathTable[(int)scene];
    }

}
