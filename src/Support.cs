/*
 * Builds a support menu and the popups it opens. Init clones a template button once per entry,
 * gives each clone a sprite, a text resource and a click action, then destroys the template. A
 * click opens the help browser, starts a mail, or shows a text resource parsed as JSON in a popup.
 * The help browser has three levels: top items, their children, and a detail page. Each level
 * closes the window before it, and its back button rebuilds the earlier level by calling that
 * level's builder again. HelpPopupPrefab.Height is shared state that each list level resets before
 * it opens its window.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Core.Atlas;



using UnityEngine;
using UnityEngine.UI;

public class Support : PopupContentBase
{
    private const string LinkTab = "<a=";
    private const string LinkEndTab = "</a>";

    /// <summary>
    /// Prefab used as the content of every help list window; its Height is overwritten before each
    /// window opens.
    /// </summary>
    public Help_PopupContent HelpPopupPrefab;

    /// <summary>
    /// SupportList, SupportTitle, SupportTextureName and TextName are read at the same index, so
    /// they must stay in the same order, and SupportTitle and TextName need at least as many
    /// entries as SupportList.
    /// </summary>
    private string[] SupportList = { "", "", "", "", "", "", ""};//ヘルプ、お問い合わせ、権利表記、利用規約、プライバシーポリシー、資金決済法に基づく表示、特定商取引法に基づく表示
    private string[] SupportTitle =  {"ヘルプ","お問い合わせ","権利表記","利用規約","プライバシーポリシー","資金決済法に基づく表示","特定商取引法に基づく表示"};
    private string[] SupportTextureName = { "support_help", "support_toiawase", "support_kenrihyouki", "support_riyoukiyaku", "support_privacypolicy", "support_shikinkessaihou", "support_tokuteihoutorihikihou" };//テクスチャネーム
    private string[] TextName = { "", "text/inquiry", "text/license", "text/protocol", "text/privacy", "text/payment" , "text/commercial"};//ファイル名

    private    CUser cUser;
    private    CIUserProfile UserProfile;
    private TextAsset[] SupportDescriptionList;

    /// <summary>
    /// Fixed height of this menu's content.
    /// </summary>
    public override float ContentHeight { get { return 620f; } }

    public void Init()
    {
        cUser = new CUser();
        // UserProfile is filled only by this callback; SetUserPayment reads it later.
        cUser.getUserProfile(this,(result)=> UserProfile = result);
      
        var help = new CHelp();
        var HelpList = new List<CIMstHelp>();
        // The click handler for entry 0 captures the HelpList variable itself, not its current
        // value, so it sees the list this callback assigns.
        help.getHelp(this, (int)CHelp.HELP_ID.SYSTEM, (result) => HelpList = result);
        SupportDescriptionList = new TextAsset[SupportTitle.Length];
        var SupportButtonObj = transform.GetComponentInChildren<Button>();
        // The window that hosts this menu, looked up by object name; it is closed before the help
        // browser or mail opens.
        var window = GameObject.Find("CommonWindow(Clone)").GetComponent<UIPopupWindow>();
        var Atlas = AtlasTable.LoadAtlas(AtlasTable.eAtlasTable._Other_support);
        // Copying the atlas into a List allows lookup by sprite name; a name with no match leaves
        // the button sprite null.
        List<Sprite> ListSprite = new List<Sprite>(Atlas);
        for (int i = 0; i < SupportList.Length; i++)
        {
            var suppotButton = GameObject.Instantiate(SupportButtonObj.gameObject);
            suppotButton.transform.SetParent(this.transform);
            suppotButton.GetComponentInChildren<Text>().text = SupportList[i];
            var button = suppotButton.GetComponent<Button>();
            var SupportTexture = ListSprite.Find(a => a.name == SupportTextureName[i]);
            button.image.sprite = SupportTexture;
            // texa and Title are locals declared inside the loop, so each click closure keeps its
            // own entry's values; capturing the shared loop variable i would not.
            var texa = Resources.Load<TextAsset>(TextName[i]);
            SupportDescriptionList[i] = texa;
            var Title = SupportTitle[i];

                // Only position 0 opens the help browser; the other entries choose their action by
                // title when clicked.
                if (i == 0)
                    {suppotButton.transform.GetComponent<Button>().onClick.AddListener(() => {
                        window.Close();
                        MakePopup(HelpList);
                    });
                }
                else
                {
                    suppotButton.transform.GetComponent<Button>().onClick.AddListener(() => {

                        // The contact entry closes this window and starts a mail instead of
                        // showing its text resource.
                        if (Title == "お問い合わせ")
                        {
                            window.Close();
                            AppManager.instance.MakeMail();
                        }
                        else
                        {
                            MakeSupportPopup(texa, Title);
                        }
                    });
                }
            }
        // The template exists only to be cloned, so it is removed once every entry has its own
        // copy.
        GameObject.DestroyImmediate(SupportButtonObj.gameObject);
    }

    private void MakeSupportPopup(TextAsset texa, string Title)
    {
        var text = texa.text;
        // For the payment notice, ticket counts go into the raw text before parsing, so the
        // placeholders sit inside the JSON source.
        if(Title == "資金決済法に基づく表示")
        text = SetUserPayment(text);
        // LitJson requires the resource to be JSON that maps onto TextMessageData.
        var Textobj = JsonMapper.ToObject<TextMessageData>(text);
        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, Title, Textobj, null, null, false);
    }

    public void MakePopup(List<CIMstHelp> HelpList)
    {
        // Top-level items are those with parent_id 0; count equals parentList.Count.
        var count = 0;
        var parentList = new List<CIMstHelp>();
        for(int i = 0; i < HelpList.Count; i++){
            if (HelpList[i].parent_id == 0)
            {
                count++;
                parentList.Add(HelpList[i]);
            }
        }
        // Window height grows with the item count. For example, 3 items with ButtonSize 80 and
        // Space 10 give 3*80 + 3*10 = 270.
        HelpPopupPrefab.Height = count * HelpPopupPrefab.ButtonSize + (count * HelpPopupPrefab.Space);
        var Popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "ヘルプ", string.Empty, HelpPopupPrefab, null, null, false);

        Popup.addOriginalButton("閉じる", AtlasTable.LoadAtlas(AtlasTable.eAtlasTable._Common_ui_common)[(int)AtlasTable._Common.eui_common.common_btn_blue], 0f, 0, () => true);
        // Both paths depend on the hierarchy of the help prefab; renaming its children breaks
        // these lookups.
        var ButtonHelpObj = Popup.transform.FindChild("ContentRoot/PopupHelp(Clone)/ScrollContent/BtnHelp").gameObject;
        var ScrollbarObj = Popup.transform.FindChild("ContentRoot/PopupHelp(Clone)/Scrollbar").gameObject;
        // The scrollbar appears only when the content reaches the window's maximum content height.
        if (HelpPopupPrefab.Height < UIPopupWindow._CONTENT_HEIGHT_MAX)
        {
            ScrollbarObj.SetActive(false);
        }

        var Content = ButtonHelpObj.transform.parent.gameObject;
        for (int i = 0; i < count; i++)
        {
            var HelpButton = GameObject.Instantiate(ButtonHelpObj);
            HelpButton.transform.SetParent(Content.transform);
            HelpButton.SetActive(true);
            HelpButton.transform.FindChild("HelpMassage").GetComponent<Text>().text = parentList[i].title;
            var HelpParent = parentList[i];
            // Children of this item are the entries whose parent_id equals its id. An item with no
            // children opens its own description directly.
            var HelpList2 = HelpList.FindAll((Item) => Item.parent_id == HelpParent.id);
            if (HelpList2.Count == 0)
            {
                var Helptext = parentList[i];
                HelpButton.GetComponent<Button>().onClick.AddListener(() =>
                {
                    MakePopUpDetailOnly2(Popup, Helptext,HelpList);
                });
            }
            else
            {
                HelpButton.GetComponent<Button>().onClick.AddListener(() =>
                {
                    MakePopDeatil2(Popup, HelpList2, HelpParent,HelpList);
                });
            }

        }
        // The hidden template button is removed after cloning, so only the generated buttons
        // remain.
        GameObject.DestroyImmediate(ButtonHelpObj);
        return;
    }

    /// <summary>
    /// Second level: lists the children of one top item. HelpList is passed along so the back
    /// button can rebuild the top level.
    /// </summary>
    private void MakePopDeatil2(UIPopupWindow Popup,List<CIMstHelp> HelpList2, CIMstHelp HelpParent,List<CIMstHelp> HelpList)
    {
        Popup.Close();
        // Height must be reset here because the prefab is shared with MakePopup, which sets it for
        // a different count.
        HelpPopupPrefab.Height = HelpList2.Count * HelpPopupPrefab.ButtonSize + (HelpList2.Count * HelpPopupPrefab.Space);
        var Popup2 = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, HelpParent.title, string.Empty, HelpPopupPrefab, null, null, false);

        Popup2.addOriginalButton("閉じる", AtlasTable.LoadAtlas(AtlasTable.eAtlasTable._Common_ui_common)[(int)AtlasTable._Common.eui_common.common_btn_blue], 0f, 0, () => true);
        var ButtonHelpObj = Popup2.transform.FindChild("ContentRoot/PopupHelp(Clone)/ScrollContent/BtnHelp").gameObject;
        var ScrollbarObj = Popup2.transform.FindChild("ContentRoot/PopupHelp(Clone)/Scrollbar").gameObject;
        if (HelpPopupPrefab.Height < UIPopupWindow._CONTENT_HEIGHT_MAX)
        {
            ScrollbarObj.SetActive(false);
        }

        var Content = ButtonHelpObj.transform.parent.gameObject;
        for (int i = 0; i < HelpList2.Count; i++)
        {
            var HelpButton = GameObject.Instantiate(ButtonHelpObj);
            HelpButton.transform.SetParent(Content.transform);
            HelpButton.SetActive(true);
            HelpButton.transform.FindChild("HelpMassage").GetComponent<Text>().text = HelpList2[i].title;
            var Helptext = HelpList2[i];
            HelpButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                MakePopUpDetail3(Popup2, Helptext,Popup, HelpList2,HelpParent,HelpList);
            });
        }
        GameObject.DestroyImmediate(ButtonHelpObj);
        // Added after the content buttons. Back rebuilds the top level from the full list.
        Popup2.addOriginalButton("戻る", AtlasTable.LoadAtlas(AtlasTable.eAtlasTable._Common_ui_common)[(int)AtlasTable._Common.eui_common.common_btn_red], 0f, 0, () => {
            MakePopup(HelpList);
            return true;
        });
    }

    /// <summary>
    /// Detail page for one child. Popup, HelpList2 and HelpParent are not shown here; they are
    /// carried only so Back can rebuild the second level.
    /// </summary>
    private void MakePopUpDetail3(UIPopupWindow Popup2, CIMstHelp Helptext,UIPopupWindow Popup, List<CIMstHelp> HelpList2,CIMstHelp HelpParent, List<CIMstHelp> HelpList)
    {
        Popup2.Close();
        var Popup3 = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, Helptext.title, TextMake(Helptext.description), null, null, null, false);

        Popup3.addOriginalButton("閉じる", AtlasTable.LoadAtlas(AtlasTable.eAtlasTable._Common_ui_common)[(int)AtlasTable._Common.eui_common.common_btn_blue], 0f, 0, () => true);
        Popup3.addOriginalButton("戻る", AtlasTable.LoadAtlas(AtlasTable.eAtlasTable._Common_ui_common)[(int)AtlasTable._Common.eui_common.common_btn_red], 0f, 0, () => {
            MakePopDeatil2(Popup, HelpList2, HelpParent, HelpList);
            return true;
        });
    }

    /// <summary>
    /// Detail page for a top item with no children; Back returns straight to the top level.
    /// </summary>
    private void MakePopUpDetailOnly2(UIPopupWindow Popup, CIMstHelp Helptext, List<CIMstHelp> HelpList)
    {
        Popup.Close();
        var Popup2 = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, Helptext.title, TextMake(Helptext.description), null, null, null, false);

        Popup2.addOriginalButton("閉じる", AtlasTable.LoadAtlas(AtlasTable.eAtlasTable._Common_ui_common)[(int)AtlasTable._Common.eui_common.common_btn_blue], 0f, 0, () => true);
        Popup2.addOriginalButton("戻る", AtlasTable.LoadAtlas(AtlasTable.eAtlasTable._Common_ui_common)[(int)AtlasTable._Common.eui_common.common_btn_red], 0f, 0, () => {
            MakePopup(HelpList);
            return true;
        });

    }

    /// <summary>
    /// Converts stored line-break tags into newlines, e.g. "a&lt;br&gt;b" becomes "a\nb".
    /// </summary>
    private string TextMake(string Description)
    {
        Description = Description.Replace("<br>","\n");
        return Description;
    }

    /// <summary>
    /// Replaces "{0}" with the paid ticket count and "{1}" with the free ticket count, both read
    /// from the profile loaded in Init.
    /// </summary>
    private string SetUserPayment(string Description)
    {
        Description = Description.Replace("{0}",UserProfile.paid_ticket.ToString());
        Description = Description.Replace("{1}", UserProfile.free_ticket.ToString());
        return Description;
    }

    /// <summary>
    /// Returns the text from the start of the first "&lt;a=" up to, but not including, the next
    /// "&lt;/a&gt;". For example, "x&lt;a=1&gt;Go&lt;/a&gt;" gives "&lt;a=1&gt;Go". Returns null
    /// when there is no "&lt;a=".
    /// </summary>
    private string CheckButtonLink(string Description)
    {
        string linkText = null;
        int StartIndex = Description.IndexOf(LinkTab);
        if (StartIndex != -1)
        {
            int EndtIndex = Description.IndexOf(LinkEndTab, StartIndex);
            linkText = Description.Substring(StartIndex, EndtIndex - StartIndex);
        }      
        return linkText;
    }

    /// <summary>
    /// Lets an outside button open one of the text popups, chosen by title. CloseAction runs before
    /// the popup opens, and a name that matches no title does nothing.
    /// </summary>
    public void SetSupportButtonAction(UICommonButton ButtonObj, string ButtonName, Action CloseAction)
    {
        ButtonObj.SetOnClickLisner(() =>
        {
            for (int i = 0; i < SupportList.Length; i++)//ヘルプ、お問い合わせ、権利表記、利用規約、プライバシーポリシー、資金決済法に基づく表示、特定商取引法に基づく表示
            {
                if (SupportTitle[i] == ButtonName )
                {
                    TextAsset texa = Resources.Load<TextAsset>(TextName[i]);
                    CloseAction();
                    MakeSupportPopup(texa, ButtonName);
                    break;
                }
            }
        });
    }

}
