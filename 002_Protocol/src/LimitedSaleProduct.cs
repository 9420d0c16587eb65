/*
 * Binds one package slot of the limited-sale UI to package data. Init finds the slot's description
 * label, its buy button and the price label under that button. Draw fills them from the package at
 * the slot's index in GameData._limitedSaleData. OnClick passes a click on the buy button to the
 * owner's callback, along with that index. Active and Deactive show or hide the slot GameObject
 * and keep the flag that IsActive reads. Uninit drops every reference, so Init has to run again
 * before Active, Deactive or Draw can touch the slot.
 */
using UnityEngine;

public class LimitedSaleProduct
{
    /// <summary>
    /// Callback for buy clicks. It receives the slot's index, which is also the package index that
    /// Draw reads.
    /// </summary>
    public delegate void OnClickEvent(int index);
    /// <summary>
    /// Stays -1 until Init sets it. Draw uses it as the package index, so Init must come first.
    /// </summary>
    private int _index = -1;
    /// <summary>
    /// Records the last Active or Deactive call. IsActive reads it, and nothing else in this class
    /// does.
    /// </summary>
    private bool _isActive = false;
    private GameObject _go = null;										// host UiPageGo
    private GameObject _btn_buy = null;						// 구매하기 버튼
    private UILabel lbl_product = null;					// 상품 품목 설명
    private UILabel lbl_price = null;							// 상품 가격

    /// <summary>
    /// May be null. OnClick then ignores buy clicks, which is how the confirm popup uses its
    /// display-only slots.
    /// </summary>
    private OnClickEvent _onClickEvent = null;

    public LimitedSaleProduct()
    {
    }

    /// <summary>
    /// Each child is checked before use, so a slot without "Label_text_001", "Bn_buy" or
    /// "Label_price" leaves that field null instead of throwing. "Label_price" is searched under
    /// the buy button, so it can only be found when the button exists. go itself must not be null.
    /// </summary>
    public void Init(int index, GameObject go, OnClickEvent onClickEvent)
    {
        _index = index;
        _go = go;

        if (_go.transform.Find("Label_text_001") != null)
            lbl_product = _go.transform.Find("Label_text_001").GetComponent<UILabel>();
        if (_go.transform.Find("Bn_buy") != null)
            _btn_buy = _go.transform.Find("Bn_buy").gameObject;
        if (_btn_buy != null && _btn_buy.transform.Find("Label_price") != null)
            lbl_price = _btn_buy.transform.Find("Label_price").GetComponent<UILabel>();

        _onClickEvent = onClickEvent;
    }

    /// <summary>
    /// Only clears references. The GameObject is neither hidden nor destroyed, and the index and
    /// active flag keep their values.
    /// </summary>
    public void Uninit()
    {
        lbl_product = null;
        lbl_price = null;
        _onClickEvent = null;
        _btn_buy = null;
        _go = null;
    }

    public int Index { get { return _index; } }
    public bool IsActive() { return _isActive; }

    /// <summary>
    /// Uses _go, so this works only between Init and Uninit.
    /// </summary>
    public void Active()
    {
        _isActive = true;
        _go.SetActive(_isActive);
    }

    public void Deactive()
    {
        _isActive = false;
        _go.SetActive(_isActive);
    }

    /// <summary>
    /// Owners pass every clicked UI object here. Only this slot's own buy button raises the
    /// callback, with _index; for example, the second slot reports 1.
    /// </summary>
    public void OnClick(GameObject uiObj)
    {
        if (_btn_buy != null && uiObj == _btn_buy)
        {
            if (_onClickEvent != null)
                _onClickEvent(_index);
        }
    }

    /// <summary>
    /// Builds one line of text per prize, in prize order, joined by newlines, then writes the
    /// package price. Item and picture prizes get a name, and pictures also get a count above 1.
    /// All other prizes get a name and a count.
    /// </summary>
    public void Draw()
    {
        string productText = string.Empty;
        // _index chooses the package, so slot i always shows package i.
        LimitedSaleData.Package package = GameData._limitedSaleData.GetPackageFromIndex(_index);
        for (int i = 0; i < package.PrizeCount; i++)
        {
            string tmpProduct = string.Empty;
            CommonPrize prize = package.GetPrize(i);
            // Item prizes never get a count appended. An item type that has no case below leaves
            // tmpProduct empty.
            if (prize.IsItem)
            {
                // Types capped at a grade read as the grade text followed by the equipment text.
                // Types for a grade and above put the grade text into the
                // msg_prize_item_grade_above format from db_text_ui.
                switch (prize.Type)
                {
                    case CommonPrize.CommonType.Item_Ran: // 랜덤 장비
                        tmpProduct = TextMacro.TextUI.Text_랜덤아이템;
                        break;
                    case CommonPrize.CommonType.Item_하급: // 하급 이하 무작위 장비
                        tmpProduct = string.Format("{0} {1}", TextMacro.TextUI.Text_하급, TextMacro.TextUI.Text_장비);
                        break;
                    case CommonPrize.CommonType.Item_일반: // 일반 이하 무작위 장비
                        tmpProduct = string.Format("{0} {1}", TextMacro.TextUI.Text_일반, TextMacro.TextUI.Text_장비);
                        break;
                    case CommonPrize.CommonType.Item_마법: // 마법 이하
                        tmpProduct = string.Format("{0} {1}", TextMacro.TextUI.Text_마법, TextMacro.TextUI.Text_장비);
                        break;
                    case CommonPrize.CommonType.Item_희귀: // 희귀 이하
                        tmpProduct = string.Format("{0} {1}", TextMacro.TextUI.Text_희귀, TextMacro.TextUI.Text_장비);
                        break;
                    case CommonPrize.CommonType.Item_전설: // 전설 이하
                        tmpProduct = string.Format("{0} {1}", TextMacro.TextUI.Text_전설, TextMacro.TextUI.Text_장비);
                        break;
                    case CommonPrize.CommonType.Item_신물: // 신물 이하
                        tmpProduct = string.Format("{0} {1}", TextMacro.TextUI.Text_신물, TextMacro.TextUI.Text_장비);
                        break;
                    case CommonPrize.CommonType.Item_하급이상: // 하급 이상 무작위 장비
                        tmpProduct = string.Format(TableData.GetStr("db_text_ui", "msg_prize_item_grade_above", "text"), TextMacro.TextUI.Text_하급);
                        break;
                    case CommonPrize.CommonType.Item_일반이상: // 일반 이상 무작위 장비
                        tmpProduct = string.Format(TableData.GetStr("db_text_ui", "msg_prize_item_grade_above", "text"), TextMacro.TextUI.Text_일반);
                        break;
                    case CommonPrize.CommonType.Item_마법이상: // 마법 이상
                        tmpProduct = string.Format(TableData.GetStr("db_text_ui", "msg_prize_item_grade_above", "text"), TextMacro.TextUI.Text_마법);
                        break;
                    case CommonPrize.CommonType.Item_희귀이상: // 희귀 이상
                        tmpProduct = string.Format(TableData.GetStr("db_text_ui", "msg_prize_item_grade_above", "text"), TextMacro.TextUI.Text_희귀);
                        break;
                    case CommonPrize.CommonType.Item_전설이상: // 전설 이상
                        tmpProduct = string.Format(TableData.GetStr("db_text_ui", "msg_prize_item_grade_above", "text"), TextMacro.TextUI.Text_전설);
                        break;
                    case CommonPrize.CommonType.Item_신물이상: // 신물 이상
                        tmpProduct = string.Format(TableData.GetStr("db_text_ui", "msg_prize_item_grade_above", "text"), TextMacro.TextUI.Text_신물);
                        break;
                    case CommonPrize.CommonType.Item_Fixed: // 고정 장비
                        // param1 holds the item id. It is turned into a string key to look up the
                        // item's name.
                        tmpProduct = ItemUtil.GetStrValue(prize.GetParam(CommonPrize.ParamType.param1).ToString(), ItemUtil.DbAtrbBase.name);
                        break;
                }
            }
            else if (prize.IsPicture)
            {
                // Grade types E to S put the grade letter into the fixing_grade_picture format.
                // Pic_Fixed uses param1 as the hero code to look up the name in db_hero.
                switch (prize.Type)
                {
                    case CommonPrize.CommonType.Pic_Ran: // 무작위 용병 그림
                        tmpProduct = TextMacro.TextUI.Text_랜덤그림;
                        break;
                    case CommonPrize.CommonType.Pic_Normal: // 일반 용병 그림
                        tmpProduct = TableData.GetStr("db_text_ui", "title_picture_normal", "text");
                        break;
                    case CommonPrize.CommonType.Pic_Advanced: // 프리미엄 용병 그림
                        tmpProduct = TableData.GetStr("db_text_ui", "title_picture_premium", "text");
                        break;
                    case CommonPrize.CommonType.Pic_E: // "E" 등급 용병 그림
                        tmpProduct = string.Format(TableData.GetStr("db_text_ui", "fixing_grade_picture", "text"), "E");
                        break;
                    case CommonPrize.CommonType.Pic_D: // "D" 등급 용병 그림
                        tmpProduct = string.Format(TableData.GetStr("db_text_ui", "fixing_grade_picture", "text"), "D");
                        break;
                    case CommonPrize.CommonType.Pic_C: // "C" 등급 용병 그림
                        tmpProduct = string.Format(TableData.GetStr("db_text_ui", "fixing_grade_picture", "text"), "C");
                        break;
                    case CommonPrize.CommonType.Pic_B: // "B" 등급 용병 그림
                        tmpProduct = string.Format(TableData.GetStr("db_text_ui", "fixing_grade_picture", "text"), "B");
                        break;
                    case CommonPrize.CommonType.Pic_A: // "A" 등급 용병 그림
                        tmpProduct = string.Format(TableData.GetStr("db_text_ui", "fixing_grade_picture", "text"), "A");
                        break;
                    case CommonPrize.CommonType.Pic_S: // "S" 등급 용병 그림
                        tmpProduct = string.Format(TableData.GetStr("db_text_ui", "fixing_grade_picture", "text"), "S");
                        break;
                    case CommonPrize.CommonType.Pic_Fixed: // 고정 용병 그림
                        tmpProduct = TableData.GetStr("db_hero", prize.GetParam(CommonPrize.ParamType.param1).ToString(), "name");
                        break;
                }

                // The count is appended only above 1. A count of 3 gives "name 3", and a count of
                // 1 shows the name alone.
                if (prize.GetParam(CommonPrize.ParamType.count) > 1)
                {
                    tmpProduct = string.Format("{0} {1}", tmpProduct, prize.GetParam(CommonPrize.ParamType.count));
                }
            }
            else
            {
                // The remaining types are currencies and cherries. Each cherry case passes its own
                // fixed code to CherryUtil.GetCherryName.
                switch (prize.Type)
                {
                    case CommonPrize.CommonType.Gold: // 금화
                        tmpProduct = TextMacro.TextUI.Text_금화;
                        break;
                    case CommonPrize.CommonType.Silver: // 은화
                        tmpProduct = TextMacro.TextUI.Text_은화;
                        break;
                    case CommonPrize.CommonType.Food: // 식량
                        tmpProduct = TextMacro.TextUI.Text_식량;
                        break;
                    case CommonPrize.CommonType.Fpoint: // 우정포인트
                        tmpProduct = TextMacro.TextUI.Text_우정포인트;
                        break;
					case CommonPrize.CommonType.Stone: // 연마석
						tmpProduct = TextMacro.TextUI.Text_연마석;
						break;
                    case CommonPrize.CommonType.Cherry_Ran: // 무작위 체리
                        tmpProduct = CherryUtil.GetCherryName(10);
                        break;
                    case CommonPrize.CommonType.Cherry_Str: // 완력 체리
                        tmpProduct = CherryUtil.GetCherryName(1);
                        break;
                    case CommonPrize.CommonType.Cherry_Spd: // 민첩 체리
                        tmpProduct = CherryUtil.GetCherryName(2);
                        break;
                    case CommonPrize.CommonType.Cherry_Spr: // 영성 체리
                        tmpProduct = CherryUtil.GetCherryName(3);
                        break;
                    case CommonPrize.CommonType.Cherry_Int: // 지력 체리
                        tmpProduct = CherryUtil.GetCherryName(4);
                        break;
                    case CommonPrize.CommonType.Cherry_Vit: // 체력 체리
                        tmpProduct = CherryUtil.GetCherryName(5);
                        break;
                    case CommonPrize.CommonType.Cherry_Exp: // 경험치 체리
                        tmpProduct = CherryUtil.GetCherryName(6);
                        break;
                    // After the assert, an unknown type still reaches the count formatting below,
                    // with an empty name.
                    default:
                        Util.Assert(false, "Error : Wrong message prize type");
                        break;
                }

                // Here the count is always shown, even when it is 1. N0 adds group separators and
                // drops decimals; in a culture that groups with commas, 12000 becomes "12,000".
                tmpProduct = string.Format("{0} {1:N0}", tmpProduct, prize.GetParam(CommonPrize.ParamType.count));
            }

            // Testing for empty keeps a newline off the front of the first line. An empty first
            // name means the next prize becomes the first line instead.
            if (productText != string.Empty)
            {
                productText = string.Format("{0}\n{1}", productText, tmpProduct);
            }
            else
            {
                productText = tmpProduct;
            }
        }

        // lbl_product must have been found by Init. lbl_price is optional and is skipped when
        // missing.
        lbl_product.text = productText;
        if (lbl_price != null)
            lbl_price.text = package.Price;
    }
} // end of class
