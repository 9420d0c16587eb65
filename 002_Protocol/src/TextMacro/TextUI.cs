/*
 * Gives named access to UI label strings. Each property reads the "text" column of one row of the
 * db_text_ui table through TableData.GetStr, using a fixed row key. Nothing is cached here, so
 * every access performs a new lookup, and the value follows whatever the table holds at that
 * moment. The property names only label the rows; the row key in each getter decides which text is
 * returned.
 */
using UnityEngine;

namespace TextMacro 
{
	/// <summary>
	/// All members are static, read-only properties; the class holds no instance state.
	/// </summary>
	public class TextUI
	{
		/// <summary>
		/// The table name shared by every getter below; changing it redirects all of them to
		/// another table.
		/// </summary>
		static string dbName = "db_text_ui";
		/// <summary>
		/// These rows use the term_ prefix for general game terms; a missing or misspelled key is
		/// handled however TableData.GetStr handles it.
		/// </summary>
		public static string Text_영웅		{ get { return TableData.GetStr (dbName, "term_hero", "text"); } }
		public static string Text_창고		{ get { return TableData.GetStr (dbName, "term_stock", "text"); } }
		public static string Text_그림		{ get { return TableData.GetStr (dbName, "term_picture", "text"); } }
		public static string Text_진형		{ get { return TableData.GetStr (dbName, "term_formation", "text"); } }
		public static string Text_도감		{ get { return TableData.GetStr (dbName, "term_collection", "text"); } }
		public static string Text_파견		{ get { return TableData.GetStr (dbName, "term_dispatch", "text"); } }
		public static string Text_투기장		{ get { return TableData.GetStr (dbName, "term_arena", "text"); } }
		public static string Text_모험		{ get { return TableData.GetStr (dbName, "term_adventure", "text"); } }
		public static string Text_친구		{ get { return TableData.GetStr (dbName, "term_friend", "text"); } }
		public static string Text_쪽지		{ get { return TableData.GetStr (dbName, "term_mail", "text"); } }
		public static string Text_현상수배	{ get { return TableData.GetStr (dbName, "term_wanted", "text"); } }
		public static string Text_모험선택	{ get { return TableData.GetStr (dbName, "term_adventure_choice", "text"); } }
		public static string Text_모험준비	{ get { return TableData.GetStr (dbName, "term_adventure_ready", "text"); } }

		/// <summary>
		/// These two keys do not follow the term_ prefix, so a search by prefix will miss them.
		/// </summary>
		public static string Text_테시아		{ get { return TableData.GetStr (dbName, "thessia_page", "text"); } }
		public static string Text_원정		{ get { return TableData.GetStr (dbName, "text_expedition", "text"); } }

		/// <summary>
		/// These are shop titles, keyed with the shop_ prefix.
		/// </summary>
		public static string Text_그림상점	{ get { return TableData.GetStr (dbName, "shop_picture", "text"); } }
		public static string Text_상점		{ get { return TableData.GetStr (dbName, "shop_cash", "text"); } }
		public static string Text_떠돌이상점	{ get { return TableData.GetStr (dbName, "shop_gamble", "text"); } }
		public static string Text_대장간		{ get { return TableData.GetStr (dbName, "shop_blacksmith", "text"); } }

		/// <summary>
		/// These are reward and unit terms; like every getter here, they do a table read on each
		/// access, so store the result in a local when it is used repeatedly.
		/// </summary>
		public static string Text_장비		{ get { return TableData.GetStr (dbName, "term_item", "text"); } }
		public static string Text_마커		{ get { return TableData.GetStr (dbName, "term_marker", "text"); } }
		public static string Text_부대		{ get { return TableData.GetStr (dbName, "term_team", "text"); } }
		public static string Text_작전카드	{ get { return TableData.GetStr (dbName, "term_tactical_card", "text"); } }
		public static string Text_랜덤그림	{ get { return TableData.GetStr (dbName, "term_ran_picture", "text"); } }
		public static string Text_랜덤아이템	{ get { return TableData.GetStr (dbName, "term_ran_item", "text"); } }


		/// <summary>
		/// These are currency and progress terms, still keyed with term_.
		/// </summary>
		public static string Text_경험치		{ get { return TableData.GetStr (dbName, "term_experience", "text"); } }
		public static string Text_등급		{ get { return TableData.GetStr (dbName, "term_grade", "text"); } }
		public static string Text_레벨		{ get { return TableData.GetStr (dbName, "term_level", "text"); } }
		public static string Text_식량		{ get { return TableData.GetStr (dbName, "term_food", "text"); } }
		public static string Text_금화		{ get { return TableData.GetStr (dbName, "term_gold", "text"); } }
		public static string Text_은화		{ get { return TableData.GetStr (dbName, "term_silver", "text"); } }
		public static string Text_리더		{ get { return TableData.GetStr (dbName, "term_leader", "text"); } }
		public static string Text_우정포인트	{ get { return TableData.GetStr (dbName, "term_friend_point", "text"); } }
		public static string Text_연마석		{ get { return TableData.GetStr (dbName, "term_scoch_stone", "text"); } }

		/// <summary>
		/// These are stat names keyed by stat_ abbreviations; the property name and key must be
		/// edited together if a stat is renamed.
		/// </summary>
		public static string Text_힘			{ get { return TableData.GetStr (dbName, "stat_str", "text"); } }
		public static string Text_민첩		{ get { return TableData.GetStr (dbName, "stat_spd", "text"); } }
		public static string Text_기력		{ get { return TableData.GetStr (dbName, "stat_spr", "text"); } }
		public static string Text_지능		{ get { return TableData.GetStr (dbName, "stat_int", "text"); } }
		public static string Text_체력		{ get { return TableData.GetStr (dbName, "stat_vit", "text"); } }
		public static string Text_잠재력		{ get { return TableData.GetStr (dbName, "stat_potential", "text"); } }

		/// <summary>
		/// These are class names from the class_ rows, served from the table rather than from fixed
		/// strings.
		/// </summary>
		public static string Text_기사		{ get { return TableData.GetStr (dbName, "class_knight", "text"); } }
		public static string Text_궁수 		{ get { return TableData.GetStr (dbName, "class_archer", "text"); } }
		public static string Text_법사       	{ get { return TableData.GetStr (dbName, "class_sorcerer", "text"); } }
		public static string Text_보조      	{ get { return TableData.GetStr (dbName, "class_support", "text"); } }


		/// <summary>
		/// These are button captions, keyed with the button_ prefix.
		/// </summary>
		public static string Text_확인       	{ get { return TableData.GetStr (dbName, "button_confirm", "text"); } }
		public static string Text_취소       	{ get { return TableData.GetStr (dbName, "button_cancel", "text"); } }
		public static string Text_구매       	{ get { return TableData.GetStr (dbName, "button_purchase", "text"); } }
		public static string Text_닫기       	{ get { return TableData.GetStr (dbName, "button_close", "text"); } }
		public static string Text_장착      	{ get { return TableData.GetStr (dbName, "button_equip", "text"); } }
		public static string Text_해제      	{ get { return TableData.GetStr (dbName, "button_unequip", "text"); } }
		public static string Text_강화       	{ get { return TableData.GetStr (dbName, "button_enchant", "text"); } }
		public static string Text_판매       	{ get { return TableData.GetStr (dbName, "button_resale", "text"); } }

		/// <summary>
		/// These are popup titles, keyed with the title_ prefix.
		/// </summary>
		public static string Text_보상확인       	{ get { return TableData.GetStr (dbName, "title_popup_prize", "text"); } }
		public static string Text_카드확인       	{ get { return TableData.GetStr (dbName, "title_card_buy_complete", "text"); } }



		/// <summary>
		/// These are time units and the remaining-time word, for composing countdown text.
		/// </summary>
		public static string Text_일				{ get { return TableData.GetStr (dbName, "unit_day", "text"); } }
		public static string Text_시간			{ get { return TableData.GetStr (dbName, "unit_hour", "text"); } }
		public static string Text_분				{ get { return TableData.GetStr (dbName, "unit_minute", "text"); } }
		public static string Text_남음			{ get { return TableData.GetStr (dbName, "text_remain", "text"); } }

		/// <summary>
		/// This label comes from a wanted_ row rather than a term_ row.
		/// </summary>
		public static string Text_부대레벨		{ get { return TableData.GetStr (dbName, "wanted_unit_level", "text"); } }

		/// <summary>
		/// These are item grade names, keyed item_grade_1 to item_grade_6 in ascending order, so
		/// grade n maps to key item_grade_n.
		/// </summary>
		public static string Text_하급			{ get { return TableData.GetStr (dbName, "item_grade_1", "text"); } }
		public static string Text_일반			{ get { return TableData.GetStr (dbName, "item_grade_2", "text"); } }
		public static string Text_마법			{ get { return TableData.GetStr (dbName, "item_grade_3", "text"); } }
		public static string Text_희귀			{ get { return TableData.GetStr (dbName, "item_grade_4", "text"); } }
		public static string Text_전설			{ get { return TableData.GetStr (dbName, "item_grade_5", "text"); } }
		public static string Text_신물			{ get { return TableData.GetStr (dbName, "item_grade_6", "text"); } }
	}
}
