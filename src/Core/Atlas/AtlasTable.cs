/*
 * Maps enum values to sprite-atlas resource paths and to the sprite names inside each atlas. Every
 * lookup casts an enum to int and uses it as an index into a string array with the same order. The
 * outer eAtlasTable and AtlasPathTable pick an atlas folder under a Resources directory, and
 * LoadAtlas passes that path to Unity's Resources.LoadAll to get the atlas's sprites. Each nested
 * static class covers one folder group and holds, for each atlas in it, an enum of sprite names,
 * an array of the same names in the same order, and a getter that indexes the array. Nothing here
 * changes at run time; all data sits in static arrays filled at type initialization.
 */
namespace Core.Atlas
{
    using UnityEngine;

	/// <summary>
	/// Holds only static data and lookups, so nothing has to be constructed or initialized before
	/// any method is called.
	/// </summary>
	public static class AtlasTable
	{
		/// <summary>
		/// Each member's integer value is its index in AtlasPathTable, so this order and the order
		/// of the path strings must stay in step. Adding an atlas means inserting the member and
		/// its path at the same position in both. For example, _Title_title has value 4 and selects
		/// "Atlas/01_Title/title".
		/// </summary>
		public enum eAtlasTable
		{
			/// <summary>
			/// None is -1 so that the first real member gets 0. It has no entry in AtlasPathTable,
			/// and casting it gives index -1, so the array access throws IndexOutOfRangeException.
			/// </summary>
			None = -1,
			_Common_Bg,
			_Common_common,
			_Common_ui_common,
			_Common_wifi,
			_Title_title,
			_MyPage_mypage,
			_Story_story,
			_Story_story_clear,
			_Story_story_ui,
			_Album_Album,
			_Album_Album_bg,
			_Present_persent_bg,
			_Present_present,
			_character_character_ui,
			_Logo_logo,
			_Other_global,
			_Other_loading,
			_Other_loading_effect,
			_Other_status,
			_Other_status_icon,
			_Other_support,
		}
		/// <summary>
		/// Paths are relative to a Resources folder and have no file extension, which is the form
		/// Resources.LoadAll takes. The array has 21 entries, one for each eAtlasTable member other
		/// than None.
		/// </summary>
		public static string[] AtlasPathTable = new string[]
		{
			"Atlas/00_Common/Bg",
			"Atlas/00_Common/common",
			"Atlas/00_Common/ui_common",
			"Atlas/00_Common/wifi",
			"Atlas/01_Title/title",
			"Atlas/02_MyPage/mypage",
			"Atlas/04_Story/story",
			"Atlas/04_Story/story_clear",
			"Atlas/04_Story/story_ui",
			"Atlas/06_Album/Album",
			"Atlas/06_Album/Album_bg",
			"Atlas/14_Present/persent_bg",
			"Atlas/14_Present/present",
			"Atlas/20_character/character_ui",
			"Atlas/99_Logo/logo",
			"Atlas/99_Other/global",
			"Atlas/99_Other/loading",
			"Atlas/99_Other/loading_effect",
			"Atlas/99_Other/status",
			"Atlas/99_Other/status_icon",
			"Atlas/99_Other/support",
		};
		/// <summary>
		/// Returns the path string without any check. None, or any value cast from an int outside 0
		/// to 20, throws IndexOutOfRangeException rather than returning null.
		/// </summary>
		public static string GetResourcesPath(eAtlasTable atlas)
		{
			return AtlasPathTable[(int)atlas];
		}
		
		/// <summary>
		/// Loads every Sprite stored at the atlas path in one call. A caller that needs a single
		/// sprite gets all of that atlas's sprites and must pick the one it wants, for instance by
		/// a name from the matching nested class's getter.
		/// </summary>
		public static Sprite[] LoadAtlas(eAtlasTable atlas)
		{
			// The path comes from GetResourcesPath, so an out-of-range enum throws before Unity is
			// asked to load anything.
			return Resources.LoadAll<Sprite>(GetResourcesPath(atlas));
		}
		
		/// <summary>
		/// Groups the four atlases whose eAtlasTable members start with _Common_: Bg, common,
		/// ui_common and wifi. Each has its own enum, name array and getter, and all three share
		/// the same suffix.
		/// </summary>
		public static class _Common
		{		
			/// <summary>
			/// Sprite names in the Bg atlas. As in every enum in these nested classes, None is -1
			/// and the other members count up from 0 to match the array index.
			/// </summary>
			public enum eBg
			{
				None = -1,
				black,
				scene_bg,
			}
			/// <summary>
			/// The strings equal the enum member names character for character, so black (0) gives
			/// "black" and scene_bg (1) gives "scene_bg".
			/// </summary>
			public static string[] AtlasTableBg = new string[]
			{
				"black",
				"scene_bg",
			};
			/// <summary>
			/// The largest name enum here, with 95 members valued 0 to 94. Counting from common_bar
			/// at 0, common_btn_menu is 6.
			/// </summary>
			public enum ecommon
			{
				None = -1,
				common_bar,
				common_bar_base,
				common_btn_arrowbtn,
				common_btn_avatar_change_bg_female,
				common_btn_avatar_change_bg_male,
				common_btn_avatar_change_mask,
				common_btn_menu,
				common_btn_m_black,
				common_btn_m_blue,
				common_btn_m_pink,
				common_btn_m_red,
				common_btn_setting,
				common_btn_sort,
				common_btn_s_blue,
				common_btn_s_red,
				common_btn_toggle_off,
				common_btn_toggle_on,
				common_btn_turn,
				common_carousel_off,
				common_carousel_on,
				common_checkbox_base,
				common_checkbox_chack,
				common_flash,
				common_gage_base,
				common_gage_flame,
				common_gauge_lovegauge,
				common_gradation_pattern,
				common_icon_jewel,
				common_icon_sound,
				common_icon_star,
				common_img_arrow,
				common_img_arrow_min,
				common_img_badge,
				common_img_base,
				common_img_base_pattern,
				common_img_base_rc,
				common_img_base_rim_rc,
				common_img_bg,
				common_img_bracket_black,
				common_img_bracket_blue,
				common_img_bracket_red,
				common_img_bracket_white,
				common_img_flame,
				common_img_header,
				common_img_header_base,
				common_img_header_circle,
				common_img_header_lovegauge_end,
				common_img_helptext,
				common_img_hr,
				common_img_hr02,
				common_img_hr_base,
				common_img_hr_popup,
				common_img_hr_popup_title,
				common_img_hr_tab,
				common_img_light,
				common_img_loading,
				common_img_popup,
				common_img_ribbon_blue,
				common_img_ribbon_red,
				common_img_select_thumb,
				common_img_slidebox,
				common_img_sort_base,
				common_img_textbox,
				common_img_title,
				common_mask_avatar_circle,
				common_scroll_bar,
				common_scroll_base,
				common_slide_bar,
				common_slide_btn,
				common_star,
				common_star_empty,
				common_tab_min_off,
				common_tab_min_on,
				common_tab_off,
				common_tab_on,
				coomon_icon_01,
				coomon_icon_02,
				loading_black,
				newe_bana,
				news_base,
				news_btn_arrow,
				news_closebtn,
				news_event_01,
				news_event_02,
				news_icon_event,
				news_icon_fuguai,
				news_icon_jyuyou,
				news_icon_mente,
				news_icon_oshirase,
				news_icon_update,
				news_icon_yokoku,
				news_img_tag,
				news_new,
				news_osirase_01,
				news_osirase_02,
			}
			/// <summary>
			/// Must list the same 95 names in the same order as ecommon. Inserting a name in only
			/// one of the two shifts every later lookup by one; for example, index 6 would no
			/// longer return "common_btn_menu". Unusual spellings such as "coomon_icon_01" and
			/// "newe_bana" are copied exactly from the enum members.
			/// </summary>
			public static string[] AtlasTablecommon = new string[]
			{
				"common_bar",
				"common_bar_base",
				"common_btn_arrowbtn",
				"common_btn_avatar_change_bg_female",
				"common_btn_avatar_change_bg_male",
				"common_btn_avatar_change_mask",
				"common_btn_menu",
				"common_btn_m_black",
				"common_btn_m_blue",
				"common_btn_m_pink",
				"common_btn_m_red",
				"common_btn_setting",
				"common_btn_sort",
				"common_btn_s_blue",
				"common_btn_s_red",
				"common_btn_toggle_off",
				"common_btn_toggle_on",
				"common_btn_turn",
				"common_carousel_off",
				"common_carousel_on",
				"common_checkbox_base",
				"common_checkbox_chack",
				"common_flash",
				"common_gage_base",
				"common_gage_flame",
				"common_gauge_lovegauge",
				"common_gradation_pattern",
				"common_icon_jewel",
				"common_icon_sound",
				"common_icon_star",
				"common_img_arrow",
				"common_img_arrow_min",
				"common_img_badge",
				"common_img_base",
				"common_img_base_pattern",
				"common_img_base_rc",
				"common_img_base_rim_rc",
				"common_img_bg",
				"common_img_bracket_black",
				"common_img_bracket_blue",
				"common_img_bracket_red",
				"common_img_bracket_white",
				"common_img_flame",
				"common_img_header",
				"common_img_header_base",
				"common_img_header_circle",
				"common_img_header_lovegauge_end",
				"common_img_helptext",
				"common_img_hr",
				"common_img_hr02",
				"common_img_hr_base",
				"common_img_hr_popup",
				"common_img_hr_popup_title",
				"common_img_hr_tab",
				"common_img_light",
				"common_img_loading",
				"common_img_popup",
				"common_img_ribbon_blue",
				"common_img_ribbon_red",
				"common_img_select_thumb",
				"common_img_slidebox",
				"common_img_sort_base",
				"common_img_textbox",
				"common_img_title",
				"common_mask_avatar_circle",
				"common_scroll_bar",
				"common_scroll_base",
				"common_slide_bar",
				"common_slide_btn",
				"common_star",
				"common_star_empty",
				"common_tab_min_off",
				"common_tab_min_on",
				"common_tab_off",
				"common_tab_on",
				"coomon_icon_01",
				"coomon_icon_02",
				"loading_black",
				"newe_bana",
				"news_base",
				"news_btn_arrow",
				"news_closebtn",
				"news_event_01",
				"news_event_02",
				"news_icon_event",
				"news_icon_fuguai",
				"news_icon_jyuyou",
				"news_icon_mente",
				"news_icon_oshirase",
				"news_icon_update",
				"news_icon_yokoku",
				"news_img_tag",
				"news_new",
				"news_osirase_01",
				"news_osirase_02",
			};
			/// <summary>
			/// 33 members valued 0 to 32. Some names, such as common_hr, resemble entries in
			/// ecommon but belong to the separate ui_common atlas.
			/// </summary>
			public enum eui_common
			{
				None = -1,
				common_arrow_l,
				common_bar_white,
				common_btn_blue,
				common_btn_red,
				common_buy_btn,
				common_cancel_btn,
				common_close_btn,
				common_frame_base_blue,
				common_frame_base_red,
				common_hr,
				common_item_base,
				common_line,
				common_mypage_btn,
				common_next_btn,
				common_ok_btn,
				common_option_scrollbar,
				common_popup_bg,
				common_scrollbar,
				common_scroll_area,
				common_scroll_icon,
				common_setting_off,
				common_setting_on,
				common_support_close_btn,
				common_text_speed_normalbtn_off,
				common_text_speed_normalbtn_on,
				common_text_speed_slowbtn_off,
				common_text_speed_slowbtn_on,
				common_text_speed_speedybtn_off,
				common_text_speed_speedybtn_on,
				common_ticket_icon,
				common_use_btn,
				common_window_bg,
				common_yajirushi,
			}
			/// <summary>
			/// Parallel to eui_common. common_close_btn has value 6 and returns "common_close_btn";
			/// common_yajirushi, the last entry, is 32.
			/// </summary>
			public static string[] AtlasTableui_common = new string[]
			{
				"common_arrow_l",
				"common_bar_white",
				"common_btn_blue",
				"common_btn_red",
				"common_buy_btn",
				"common_cancel_btn",
				"common_close_btn",
				"common_frame_base_blue",
				"common_frame_base_red",
				"common_hr",
				"common_item_base",
				"common_line",
				"common_mypage_btn",
				"common_next_btn",
				"common_ok_btn",
				"common_option_scrollbar",
				"common_popup_bg",
				"common_scrollbar",
				"common_scroll_area",
				"common_scroll_icon",
				"common_setting_off",
				"common_setting_on",
				"common_support_close_btn",
				"common_text_speed_normalbtn_off",
				"common_text_speed_normalbtn_on",
				"common_text_speed_slowbtn_off",
				"common_text_speed_slowbtn_on",
				"common_text_speed_speedybtn_off",
				"common_text_speed_speedybtn_on",
				"common_ticket_icon",
				"common_use_btn",
				"common_window_bg",
				"common_yajirushi",
			};
			/// <summary>
			/// Three sprite names for the wifi atlas, valued 0 to 2.
			/// </summary>
			public enum ewifi
			{
				None = -1,
				CarrierDataNetwork,
				LocalAreaNetwork,
				NotReachable,
			}
			/// <summary>
			/// Same order as ewifi: CarrierDataNetwork 0, LocalAreaNetwork 1, NotReachable 2.
			/// </summary>
			public static string[] AtlasTablewifi = new string[]
			{
				"CarrierDataNetwork",
				"LocalAreaNetwork",
				"NotReachable",
			};
			
			/// <summary>
			/// Like every getter in these nested classes, casts the enum to int and indexes the
			/// array directly with no range check, so None throws IndexOutOfRangeException. The
			/// result is only a name string and does not identify which atlas holds it; pairing it
			/// with the right LoadAtlas call is up to the caller.
			/// </summary>
			public static string GetAtlasTableName_Bg(eBg spriteName)
			{
				return AtlasTableBg[(int)spriteName];
			}
			/// <summary>
			/// Indexes the 95-entry common table; ecommon.common_btn_menu returns
			/// "common_btn_menu".
			/// </summary>
			public static string GetAtlasTableName_common(ecommon spriteName)
			{
				return AtlasTablecommon[(int)spriteName];
			}
			/// <summary>
			/// Accepts only eui_common, so the compiler rejects a value from another atlas's enum
			/// here.
			/// </summary>
			public static string GetAtlasTableName_ui_common(eui_common spriteName)
			{
				return AtlasTableui_common[(int)spriteName];
			}
			/// <summary>
			/// Returns one of three names, or throws for None.
			/// </summary>
			public static string GetAtlasTableName_wifi(ewifi spriteName)
			{
				return AtlasTablewifi[(int)spriteName];
			}
			
		}
		
		/// <summary>
		/// Covers the single atlas selected by eAtlasTable._Title_title (value 4).
		/// </summary>
		public static class _Title
		{		
			public enum etitle
			{
				None = -1,
				title,
				title_hikitugi_btn,
				title_syusei_btn,
				title_toiawase_btn,
			}
			/// <summary>
			/// Four entries; title is 0 and title_toiawase_btn is 3.
			/// </summary>
			public static string[] AtlasTabletitle = new string[]
			{
				"title",
				"title_hikitugi_btn",
				"title_syusei_btn",
				"title_toiawase_btn",
			};
			
			/// <summary>
			/// title_syusei_btn has value 2 and returns "title_syusei_btn".
			/// </summary>
			public static string GetAtlasTableName_title(etitle spriteName)
			{
				return AtlasTabletitle[(int)spriteName];
			}
			
		}
		
		/// <summary>
		/// Covers the atlas selected by eAtlasTable._MyPage_mypage (value 5). Its sprite names mix
		/// the prefixes "mypage" and "mypege", and enum and array spell them the same way.
		/// </summary>
		public static class _MyPage
		{		
			public enum emypage
			{
				None = -1,
				mypage_count_base,
				mypege_charaChange_btn,
				mypege_present_btn,
				mypege_shop_btn,
				mypege_status_btn,
				mypege_story_btn,
			}
			/// <summary>
			/// Six entries in enum order; mypage_count_base is 0 and mypege_story_btn is 5.
			/// </summary>
			public static string[] AtlasTablemypage = new string[]
			{
				"mypage_count_base",
				"mypege_charaChange_btn",
				"mypege_present_btn",
				"mypege_shop_btn",
				"mypege_status_btn",
				"mypege_story_btn",
			};
			
			public static string GetAtlasTableName_mypage(emypage spriteName)
			{
				return AtlasTablemypage[(int)spriteName];
			}
			
		}
		
		/// <summary>
		/// Covers three atlases: _Story_story (6), _Story_story_clear (7) and _Story_story_ui (8).
		/// Each enum below belongs to one of them.
		/// </summary>
		public static class _Story
		{		
			public enum estory
			{
				None = -1,
				story_btn_auto,
				story_btn_blue,
				story_btn_ff,
				story_btn_opt_auto_blue,
				story_btn_opt_auto_red,
				story_btn_red,
				story_btn_tel_off,
				story_btn_tel_on,
				story_episode_clear,
				story_img_avatar_base_male,
				story_img_chapterclear,
				story_img_goodchoice,
				story_img_line_base,
				story_img_normalchoice,
				story_img_opt_text_base,
				story_img_opt_text_rim,
				story_img_punctuation,
				story_img_select_base,
				story_img_tel_bg,
				story_img_tel_head,
				story_img_text_base,
				story_mask_avatar_male,
			}
			/// <summary>
			/// 22 entries; story_btn_auto is 0 and story_mask_avatar_male is 21.
			/// </summary>
			public static string[] AtlasTablestory = new string[]
			{
				"story_btn_auto",
				"story_btn_blue",
				"story_btn_ff",
				"story_btn_opt_auto_blue",
				"story_btn_opt_auto_red",
				"story_btn_red",
				"story_btn_tel_off",
				"story_btn_tel_on",
				"story_episode_clear",
				"story_img_avatar_base_male",
				"story_img_chapterclear",
				"story_img_goodchoice",
				"story_img_line_base",
				"story_img_normalchoice",
				"story_img_opt_text_base",
				"story_img_opt_text_rim",
				"story_img_punctuation",
				"story_img_select_base",
				"story_img_tel_bg",
				"story_img_tel_head",
				"story_img_text_base",
				"story_mask_avatar_male",
			};
			/// <summary>
			/// Ten members valued 0 to 9. Three name prefixes each have congratulations, he_text
			/// and ne_text entries, and story_clear_chara_btn sits between them at 6 because the
			/// list follows alphabetical order.
			/// </summary>
			public enum estory_clear
			{
				None = -1,
				story_clear_aoba_congratulations,
				story_clear_aoba_he_text,
				story_clear_aoba_ne_text,
				story_clear_asahina_congratulations,
				story_clear_asahina_he_text,
				story_clear_asahina_ne_text,
				story_clear_chara_btn,
				story_clear_maitani_congratulations,
				story_clear_maitani_he_text,
				story_clear_maitani_ne_text,
			}
			/// <summary>
			/// Same ten strings in the same order as estory_clear.
			/// </summary>
			public static string[] AtlasTablestory_clear = new string[]
			{
				"story_clear_aoba_congratulations",
				"story_clear_aoba_he_text",
				"story_clear_aoba_ne_text",
				"story_clear_asahina_congratulations",
				"story_clear_asahina_he_text",
				"story_clear_asahina_ne_text",
				"story_clear_chara_btn",
				"story_clear_maitani_congratulations",
				"story_clear_maitani_he_text",
				"story_clear_maitani_ne_text",
			};
			/// <summary>
			/// Eleven members valued 0 to 10; story_menu_popup_mypage_btn_2 is 7.
			/// </summary>
			public enum estory_ui
			{
				None = -1,
				story_auto_icon,
				story_base,
				story_clear_text,
				story_habrush_icon,
				story_icon_heart,
				story_menu_popup_history_btn,
				story_menu_popup_mypage_btn,
				story_menu_popup_mypage_btn_2,
				story_menu_popup_setting_btn,
				story_setting_icon,
				story_speedy_icon,
			}
			/// <summary>
			/// Parallel to estory_ui, ending with "story_speedy_icon" at 10.
			/// </summary>
			public static string[] AtlasTablestory_ui = new string[]
			{
				"story_auto_icon",
				"story_base",
				"story_clear_text",
				"story_habrush_icon",
				"story_icon_heart",
				"story_menu_popup_history_btn",
				"story_menu_popup_mypage_btn",
				"story_menu_popup_mypage_btn_2",
				"story_menu_popup_setting_btn",
				"story_setting_icon",
				"story_speedy_icon",
			};
			
			/// <summary>
			/// Reads from the story atlas's name table only.
			/// </summary>
			public static string GetAtlasTableName_story(estory spriteName)
			{
				return AtlasTablestory[(int)spriteName];
			}
			/// <summary>
			/// story_clear_maitani_ne_text, the last member, is 9 and returns the last string.
			/// </summary>
			public static string GetAtlasTableName_story_clear(estory_clear spriteName)
			{
				return AtlasTablestory_clear[(int)spriteName];
			}
			/// <summary>
			/// story_setting_icon is 9 and returns "story_setting_icon".
			/// </summary>
			public static string GetAtlasTableName_story_ui(estory_ui spriteName)
			{
				return AtlasTablestory_ui[(int)spriteName];
			}
			
		}
		
		/// <summary>
		/// Covers _Album_Album (9) and _Album_Album_bg (10).
		/// </summary>
		public static class _Album
		{		
			public enum eAlbum
			{
				None = -1,
				album_chara_icon1_off,
				album_chara_icon1_on,
				album_chara_icon2_off,
				album_chara_icon2_on,
				album_chara_icon3_off,
				album_chara_icon3_on,
				album_he1_off_btn,
				album_he1_on_btn,
				album_he2_off_btn,
				album_he2_on_btn,
				album_he3_off_btn,
				album_he3_on_btn,
				album_hr2,
				album_name1,
				album_name2,
				album_name3,
				album_ne1_off_btn,
				album_ne1_on_btn,
				album_ne2_off_btn,
				album_ne2_on_btn,
				album_ne3_off_btn,
				album_ne3_on_btn,
				album_still_Lock,
			}
			/// <summary>
			/// 23 entries ordered alphabetically, so on/off pairs sit next to each other.
			/// album_chara_icon2_on is 3 and album_still_Lock is 22.
			/// </summary>
			public static string[] AtlasTableAlbum = new string[]
			{
				"album_chara_icon1_off",
				"album_chara_icon1_on",
				"album_chara_icon2_off",
				"album_chara_icon2_on",
				"album_chara_icon3_off",
				"album_chara_icon3_on",
				"album_he1_off_btn",
				"album_he1_on_btn",
				"album_he2_off_btn",
				"album_he2_on_btn",
				"album_he3_off_btn",
				"album_he3_on_btn",
				"album_hr2",
				"album_name1",
				"album_name2",
				"album_name3",
				"album_ne1_off_btn",
				"album_ne1_on_btn",
				"album_ne2_off_btn",
				"album_ne2_on_btn",
				"album_ne3_off_btn",
				"album_ne3_on_btn",
				"album_still_Lock",
			};
			/// <summary>
			/// Three background names valued 0 to 2.
			/// </summary>
			public enum eAlbum_bg
			{
				None = -1,
				album_chara_bg1,
				album_chara_bg2,
				album_chara_bg3,
			}
			/// <summary>
			/// album_chara_bg1 is at 0, so value n maps to "album_chara_bg" followed by n + 1.
			/// </summary>
			public static string[] AtlasTableAlbum_bg = new string[]
			{
				"album_chara_bg1",
				"album_chara_bg2",
				"album_chara_bg3",
			};
			
			/// <summary>
			/// Reads the 23-entry Album table.
			/// </summary>
			public static string GetAtlasTableName_Album(eAlbum spriteName)
			{
				return AtlasTableAlbum[(int)spriteName];
			}
			/// <summary>
			/// album_chara_bg3 is 2 and returns "album_chara_bg3".
			/// </summary>
			public static string GetAtlasTableName_Album_bg(eAlbum_bg spriteName)
			{
				return AtlasTableAlbum_bg[(int)spriteName];
			}
			
		}
		
		/// <summary>
		/// Covers _Present_persent_bg (11) and _Present_present (12). Their paths are under the
		/// folder "Atlas/14_Present".
		/// </summary>
		public static class _Present
		{		
			/// <summary>
			/// The enum, array and getter keep the "persent" spelling of the path
			/// "Atlas/14_Present/persent_bg", while the sprite names inside start with "present_".
			/// </summary>
			public enum epersent_bg
			{
				None = -1,
				present_bg_blue,
				present_bg_red,
			}
			/// <summary>
			/// Two entries: present_bg_blue 0, present_bg_red 1.
			/// </summary>
			public static string[] AtlasTablepersent_bg = new string[]
			{
				"present_bg_blue",
				"present_bg_red",
			};
			/// <summary>
			/// Eleven members valued 0 to 10.
			/// </summary>
			public enum epresent
			{
				None = -1,
				present_ikkatuUketori_btn,
				present_item_bg_blue,
				present_item_bg_red,
				present_tab_kidoku,
				present_tab_kidoku2,
				present_tab_midoku,
				present_tab_midoku2,
				present_tab_off,
				present_tab_on,
				present_uketorizumi_btn,
				present_uketoru_btn,
			}
			/// <summary>
			/// Parallel to epresent; present_tab_midoku is 5 and present_uketoru_btn is 10.
			/// </summary>
			public static string[] AtlasTablepresent = new string[]
			{
				"present_ikkatuUketori_btn",
				"present_item_bg_blue",
				"present_item_bg_red",
				"present_tab_kidoku",
				"present_tab_kidoku2",
				"present_tab_midoku",
				"present_tab_midoku2",
				"present_tab_off",
				"present_tab_on",
				"present_uketorizumi_btn",
				"present_uketoru_btn",
			};
			
			/// <summary>
			/// Name table for the persent_bg atlas; any value other than 0 or 1 throws.
			/// </summary>
			public static string GetAtlasTableName_persent_bg(epersent_bg spriteName)
			{
				return AtlasTablepersent_bg[(int)spriteName];
			}
			/// <summary>
			/// present_tab_on has value 8 and returns "present_tab_on".
			/// </summary>
			public static string GetAtlasTableName_present(epresent spriteName)
			{
				return AtlasTablepresent[(int)spriteName];
			}
			
		}
		
		/// <summary>
		/// Covers the atlas selected by eAtlasTable._character_character_ui (value 13).
		/// </summary>
		public static class _character
		{		
			public enum echaracter_ui
			{
				None = -1,
				character_ichara,
				character_ichara_info01_plate,
				character_ichara_info02_plate,
				character_ichara_info03_plate,
				character_ichara_info_bg,
				character_info_btn1,
				character_info_btn2,
			}
			/// <summary>
			/// Seven entries; character_ichara_info02_plate is 2 and character_info_btn2 is 6.
			/// </summary>
			public static string[] AtlasTablecharacter_ui = new string[]
			{
				"character_ichara",
				"character_ichara_info01_plate",
				"character_ichara_info02_plate",
				"character_ichara_info03_plate",
				"character_ichara_info_bg",
				"character_info_btn1",
				"character_info_btn2",
			};
			
			/// <summary>
			/// Returns one of seven names, or throws for None.
			/// </summary>
			public static string GetAtlasTableName_character_ui(echaracter_ui spriteName)
			{
				return AtlasTablecharacter_ui[(int)spriteName];
			}
			
		}
		
		/// <summary>
		/// Covers the atlas selected by eAtlasTable._Logo_logo (value 14), which holds two sprite
		/// names.
		/// </summary>
		public static class _Logo
		{		
			public enum elogo
			{
				None = -1,
				logo,
				splash,
			}
			/// <summary>
			/// logo is 0 and splash is 1.
			/// </summary>
			public static string[] AtlasTablelogo = new string[]
			{
				"logo",
				"splash",
			};
			
			/// <summary>
			/// elogo.splash returns "splash".
			/// </summary>
			public static string GetAtlasTableName_logo(elogo spriteName)
			{
				return AtlasTablelogo[(int)spriteName];
			}
			
		}
		
		/// <summary>
		/// Covers six atlases, eAtlasTable values 15 to 20: global, loading, loading_effect,
		/// status, status_icon and support. These match the last six entries of AtlasPathTable.
		/// </summary>
		public static class _Other
		{		
			/// <summary>
			/// 18 members valued 0 to 17. The header entries come first, then the menu entries, in
			/// alphabetical order.
			/// </summary>
			public enum eglobal
			{
				None = -1,
				global_header_album,
				global_header_item,
				global_header_message_box,
				global_header_shop,
				global_menu_album_icon,
				global_menu_btn,
				global_menu_chara_icon,
				global_menu_data_icon,
				global_menu_gametop,
				global_menu_item_icon,
				global_menu_messageBox_icon,
				global_menu_mypage_icon,
				global_menu_option_icon,
				global_menu_prologue_icon,
				global_menu_shop_icon,
				global_menu_story_icon,
				global_menu_support_icon,
				global_registrationentry,
			}
			/// <summary>
			/// Parallel to eglobal; global_menu_btn is 5 and global_registrationentry is 17.
			/// </summary>
			public static string[] AtlasTableglobal = new string[]
			{
				"global_header_album",
				"global_header_item",
				"global_header_message_box",
				"global_header_shop",
				"global_menu_album_icon",
				"global_menu_btn",
				"global_menu_chara_icon",
				"global_menu_data_icon",
				"global_menu_gametop",
				"global_menu_item_icon",
				"global_menu_messageBox_icon",
				"global_menu_mypage_icon",
				"global_menu_option_icon",
				"global_menu_prologue_icon",
				"global_menu_shop_icon",
				"global_menu_story_icon",
				"global_menu_support_icon",
				"global_registrationentry",
			};
			/// <summary>
			/// Two names for the loading atlas: loading 0, loading_text 1.
			/// </summary>
			public enum eloading
			{
				None = -1,
				loading,
				loading_text,
			}
			public static string[] AtlasTableloading = new string[]
			{
				"loading",
				"loading_text",
			};
			/// <summary>
			/// Three names valued 0 to 2, used as they stand.
			/// </summary>
			public enum eloading_effect
			{
				None = -1,
				kei_bd_op_bg2_r90,
				kei_bd_op_bg3,
				kei_bd_op_bg4,
			}
			/// <summary>
			/// Same three strings in the same order as eloading_effect.
			/// </summary>
			public static string[] AtlasTableloading_effect = new string[]
			{
				"kei_bd_op_bg2_r90",
				"kei_bd_op_bg3",
				"kei_bd_op_bg4",
			};
			/// <summary>
			/// Six members: three chara entries at 0 to 2, then three line entries at 3 to 5.
			/// </summary>
			public enum estatus
			{
				None = -1,
				status_route_chara01,
				status_route_chara02,
				status_route_chara03,
				status_route_line01,
				status_route_line02,
				status_route_line03,
			}
			/// <summary>
			/// status_route_line02 is at 4, after the three chara entries.
			/// </summary>
			public static string[] AtlasTablestatus = new string[]
			{
				"status_route_chara01",
				"status_route_chara02",
				"status_route_chara03",
				"status_route_line01",
				"status_route_line02",
				"status_route_line03",
			};
			/// <summary>
			/// 52 members valued 0 to 51. Six he buttons (0 to 5), two he icons, three name buttons
			/// (8 to 10), six ne buttons (11 to 16) and two ne icons come first, then four blocks
			/// of eight route icons starting at 19, 27, 35 and 43, and status_title at 51.
			/// </summary>
			public enum estatus_icon
			{
				None = -1,
				status_he1_offbtn,
				status_he1_onbtn,
				status_he2_offbtn,
				status_he2_onbtn,
				status_he3_offbtn,
				status_he3_onbtn,
				status_he_icon,
				status_he_off_icon,
				status_name1_btn,
				status_name2_btn,
				status_name3_btn,
				status_ne1_offbtn,
				status_ne1_onbtn,
				status_ne2_offbtn,
				status_ne2_onbtn,
				status_ne3_offbtn,
				status_ne3_onbtn,
				status_ne_icon,
				status_ne_off_icon,
				status_route_icon01_1,
				status_route_icon01_2,
				status_route_icon01_3,
				status_route_icon01_4,
				status_route_icon01_5,
				status_route_icon01_6,
				status_route_icon01_7,
				status_route_icon01_8,
				status_route_icon02_1,
				status_route_icon02_2,
				status_route_icon02_3,
				status_route_icon02_4,
				status_route_icon02_5,
				status_route_icon02_6,
				status_route_icon02_7,
				status_route_icon02_8,
				status_route_icon03_1,
				status_route_icon03_2,
				status_route_icon03_3,
				status_route_icon03_4,
				status_route_icon03_5,
				status_route_icon03_6,
				status_route_icon03_7,
				status_route_icon03_8,
				status_route_icon_off_1,
				status_route_icon_off_2,
				status_route_icon_off_3,
				status_route_icon_off_4,
				status_route_icon_off_5,
				status_route_icon_off_6,
				status_route_icon_off_7,
				status_route_icon_off_8,
				status_title,
			}
			/// <summary>
			/// Parallel to estatus_icon. For example, status_route_icon02_1 is 27, the first entry
			/// after the icon01 block of eight that starts at 19, and returns
			/// "status_route_icon02_1".
			/// </summary>
			public static string[] AtlasTablestatus_icon = new string[]
			{
				"status_he1_offbtn",
				"status_he1_onbtn",
				"status_he2_offbtn",
				"status_he2_onbtn",
				"status_he3_offbtn",
				"status_he3_onbtn",
				"status_he_icon",
				"status_he_off_icon",
				"status_name1_btn",
				"status_name2_btn",
				"status_name3_btn",
				"status_ne1_offbtn",
				"status_ne1_onbtn",
				"status_ne2_offbtn",
				"status_ne2_onbtn",
				"status_ne3_offbtn",
				"status_ne3_onbtn",
				"status_ne_icon",
				"status_ne_off_icon",
				"status_route_icon01_1",
				"status_route_icon01_2",
				"status_route_icon01_3",
				"status_route_icon01_4",
				"status_route_icon01_5",
				"status_route_icon01_6",
				"status_route_icon01_7",
				"status_route_icon01_8",
				"status_route_icon02_1",
				"status_route_icon02_2",
				"status_route_icon02_3",
				"status_route_icon02_4",
				"status_route_icon02_5",
				"status_route_icon02_6",
				"status_route_icon02_7",
				"status_route_icon02_8",
				"status_route_icon03_1",
				"status_route_icon03_2",
				"status_route_icon03_3",
				"status_route_icon03_4",
				"status_route_icon03_5",
				"status_route_icon03_6",
				"status_route_icon03_7",
				"status_route_icon03_8",
				"status_route_icon_off_1",
				"status_route_icon_off_2",
				"status_route_icon_off_3",
				"status_route_icon_off_4",
				"status_route_icon_off_5",
				"status_route_icon_off_6",
				"status_route_icon_off_7",
				"status_route_icon_off_8",
				"status_title",
			};
			/// <summary>
			/// Seven members valued 0 to 6.
			/// </summary>
			public enum esupport
			{
				None = -1,
				support_help,
				support_kenrihyouki,
				support_privacypolicy,
				support_riyoukiyaku,
				support_shikinkessaihou,
				support_toiawase,
				support_tokuteihoutorihikihou,
			}
			/// <summary>
			/// Same seven strings; support_help is 0 and support_tokuteihoutorihikihou is 6.
			/// </summary>
			public static string[] AtlasTablesupport = new string[]
			{
				"support_help",
				"support_kenrihyouki",
				"support_privacypolicy",
				"support_riyoukiyaku",
				"support_shikinkessaihou",
				"support_toiawase",
				"support_tokuteihoutorihikihou",
			};
			
			/// <summary>
			/// The six getters below follow the same pattern. Each accepts only its own enum type,
			/// so passing an eloading value to the status getter does not compile, but the caller
			/// must still load the matching atlas.
			/// </summary>
			public static string GetAtlasTableName_global(eglobal spriteName)
			{
				return AtlasTableglobal[(int)spriteName];
			}
			/// <summary>
			/// loading_text is 1 and returns "loading_text".
			/// </summary>
			public static string GetAtlasTableName_loading(eloading spriteName)
			{
				return AtlasTableloading[(int)spriteName];
			}
			/// <summary>
			/// Returns one of the three loading_effect names.
			/// </summary>
			public static string GetAtlasTableName_loading_effect(eloading_effect spriteName)
			{
				return AtlasTableloading_effect[(int)spriteName];
			}
			/// <summary>
			/// Reads the six-entry status table; status_route_chara01 is 0.
			/// </summary>
			public static string GetAtlasTableName_status(estatus spriteName)
			{
				return AtlasTablestatus[(int)spriteName];
			}
			/// <summary>
			/// Indexes the 52-entry status_icon table, the largest in this class.
			/// </summary>
			public static string GetAtlasTableName_status_icon(estatus_icon spriteName)
			{
				return AtlasTablestatus_icon[(int)spriteName];
			}
			/// <summary>
			/// support_privacypolicy is 2 and returns "support_privacypolicy".
			/// </summary>
			public static string GetAtlasTableName_support(esupport spriteName)
			{
				return AtlasTablesupport[(int)spriteName];
			}
			
		}
				
	}
}
