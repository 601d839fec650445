/*
 * Maps each eUIParts value to a UIParts resource path by indexing UIPartsPaths with the enum's
 * integer value, so the enum and the array must keep the same order.
 */
using UnityEngine;

public static class UIPartsList
{
    public static string[] UIPartsPaths = new string[]
    {
        "UIParts/CharaInfo",
        "UIParts/PlayInfo",
        "UIParts/UIBottom",
        "UIParts/UIEventHeader",
        "UIParts/UIGrobalMenu",
        "UIParts/UIHeader",
        "UIParts/UIInvite",
        "UIParts/UILoginBonus",
        "UIParts/UINews",
        "UIParts/UINewsBanner",
        "UIParts/UINewsMainBanner",
        "UIParts/UINewsMainMessage",
        "UIParts/UINewsTextBox",
    };

    public enum eUIParts
    {
        CharaInfo = 0,
        PlayInfo,
        UIBottom,
        UIEventHeader,
        UIGrobalMenu,
        UIHeader,
        UIInvite,
        UILoginBonus,
        UINews,
        UINewsBanner,
        UINewsMainBanner,
        UINewsMainMessage,
        UINewsTextBox,
    }
    public static string GetUIPartsPath(eUIParts name)
    {
        // UIHeader is 5, giving "UIParts/UIHeader"; a value cast from an integer beyond 12 throws
        // IndexOutOfRangeException.
        return UIPartsPaths[(int)name];
    }
}
