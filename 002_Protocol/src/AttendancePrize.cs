/*
 * Draws one day of the attendance reward grid. Init clones a sample under a slot and caches its
 * icon variants. Draw reads that day's prize from the attendance data and turns on the icon
 * variant that matches the prize kind. There are three branches: items, pictures, and everything
 * else (currencies and stat rewards). Each branch picks a sprite name from the prize type and
 * enables one child object under "Icon". Uninit drops every cached reference, clears the item
 * textures and destroys the cloned slot.
 */
using UnityEngine;

public class AttendancePrize
{
    bool _isActive = false;
    GameObject _go;
    
    /// <summary>
    /// check marks days before the current attendance day, and today marks the current day; Draw
    /// sets both.
    /// </summary>
    GameObject check, today;
    
    /// <summary>
    /// One object per prize variant, named after the numbered children under "Icon"; Draw turns on
    /// only the one that fits the prize.
    /// </summary>
    GameObject _01_goods_go, _02_pic_fixed_go, _03_pic_grade_go, _04_pic_shop_go, _05_pic_ran_go
    , _06_item_fixed_go, _07_item_grade_go, _08_item_grade_above_go, _09_ran_go;
    
    UISprite sprt_goods_icon, sprt_pic_fixed_grade, sprt_pic_grade_grade, sprt_pic_shop_icon, sprt_item_fixed_grade,
             sprt_item_grade_grade, sprt_item_grade_above_grade;
    UITexture txur_pic, txur_item;

    UILabel lbl_day, lbl_count;
    /// <summary>
    /// Every path looked up below must exist in the sample, because a failed Find followed by
    /// .gameObject or GetComponent throws.
    /// </summary>
    public void Init(GameObject sample, GameObject parent)
    {
        _go = Util.AddChild(parent, sample);
        _go.SetActive(true);
        
        check = _go.transform.Find("sprite_check_001").gameObject;
        today = _go.transform.Find("Check").gameObject;
        
        _01_goods_go = _go.transform.Find("Icon/001_goods").gameObject;
        _02_pic_fixed_go = _go.transform.Find("Icon/002_Picture_Fixed").gameObject;
        _03_pic_grade_go = _go.transform.Find("Icon/003_Picture_Grade").gameObject;
        _04_pic_shop_go = _go.transform.Find("Icon/004_Picture_Shop").gameObject;
        // The random picture and random item variants have no sprite cached; Draw only switches
        // them on.
        _05_pic_ran_go = _go.transform.Find("Icon/005_Picture_Ran").gameObject;
        _06_item_fixed_go = _go.transform.Find("Icon/006_Item_Fixed").gameObject;
        _07_item_grade_go = _go.transform.Find("Icon/007_Item_Grade").gameObject;
        _08_item_grade_above_go = _go.transform.Find("Icon/008_Item_Grade_Above").gameObject;
        _09_ran_go = _go.transform.Find("Icon/009_Item_Ran").gameObject;
        
        sprt_goods_icon = _01_goods_go.transform.Find("sprite_Icon").GetComponent<UISprite>();
        sprt_pic_fixed_grade = _02_pic_fixed_go.transform.Find("sprite_Grade").GetComponent<UISprite>();
        sprt_pic_grade_grade = _03_pic_grade_go.transform.Find("sprite_Grade").GetComponent<UISprite>();
        sprt_pic_shop_icon = _04_pic_shop_go.transform.Find("sprite_Icon").GetComponent<UISprite>();

        sprt_item_fixed_grade = _06_item_fixed_go.transform.Find("sprite_Grade").GetComponent<UISprite>();
        sprt_item_grade_grade = _07_item_grade_go.transform.Find("sprite_Grade").GetComponent<UISprite>();
        sprt_item_grade_above_grade = _08_item_grade_above_go.transform.Find("sprite_Grade").GetComponent<UISprite>();
        
        // Both textures are looked up under the fixed variants: the picture texture under
        // Picture_Fixed and the item texture under Item_Fixed.
        txur_pic = _02_pic_fixed_go.transform.Find("Texture_character").GetComponent<UITexture>();
        txur_item = _06_item_fixed_go.transform.Find("Texture_Item").GetComponent<UITexture>();
        
        lbl_day = _go.transform.Find("Day/Label_Day").GetComponent<UILabel>();
        lbl_count = _go.transform.Find("Icon/Label_text_001").GetComponent<UILabel>();
    }
    
    public void Uninit()
    {
        sprt_goods_icon = null;
        sprt_pic_fixed_grade = null;
        sprt_pic_grade_grade = null;
        sprt_pic_shop_icon = null;
        sprt_item_fixed_grade = null;
        sprt_item_grade_grade = null;
        sprt_item_grade_above_grade = null;

        // Texture and material are cleared before the reference is dropped, so the widget no
        // longer holds them when the slot object is destroyed.
        txur_pic.mainTexture = null;
        txur_pic.material = null;
        txur_pic = null;
        
        txur_item.mainTexture = null;
        txur_item.material = null;
        txur_item = null;

        lbl_day = null;
        lbl_count = null;
        
        _01_goods_go = null;
        _02_pic_fixed_go = null;
        _03_pic_grade_go = null;
        _04_pic_shop_go = null;
        _05_pic_ran_go = null;

        _06_item_fixed_go = null;
        _07_item_grade_go = null;
        _08_item_grade_above_go = null;
        _09_ran_go = null;
        
        check = null;
        today = null;
        
        GameObject.Destroy(_go);
        _go = null;
    }
    
    public bool IsActive()
    {
        return _isActive;
    }
    
    public void Active()
    {
        _isActive = true;
    }
    
    public void Deactive()
    {
        _isActive = false;
    }
    
    public void Draw(int day)
    {
        // Days before LastDay get the check mark, the day equal to LastDay gets the today marker,
        // and later days get neither. With LastDay 3, days 1 and 2 are checked, day 3 is today and
        // day 4 onward are blank.
        check.SetActive(day < GameData._attendanceData.LastDay);
        today.SetActive(day == GameData._attendanceData.LastDay);
        
        // The day label is a text table format string with the day filled in as {0}.
        lbl_day.text = string.Format(TableData.GetStr("db_text_ui", "num_days_attendance", "text"), day);

        CommonPrize prize = GameData._attendanceData.GetAttendancePrize(day);
        // The count uses the N0 format, so 12345 reads "12,345" in a culture that groups digits
        // with commas. The label is then hidden for items and pictures, so only goods show it.
        lbl_count.text = string.Format("{0:N0}", prize.GetParam(CommonPrize.ParamType.count));
        
        if(prize.IsItem == true)
        {
            lbl_count.gameObject.SetActive(false);
            
            // A random item shows its own icon only, with no grade sprite.
            if(prize.Type == CommonPrize.CommonType.Item_Ran)
            {   
                _09_ran_go.SetActive(true);
            }
            else
            {   
                string grade_str = string.Empty;
                
                // Each graded item type maps to a fixed grade sprite name. Types not listed here
                // leave the name empty.
                switch(prize.Type)
                {
                    case CommonPrize.CommonType.Item_하급:
                    case CommonPrize.CommonType.Item_Ran:
                        grade_str = "ItemGrade_0"; break;
                    case CommonPrize.CommonType.Item_일반:
                        grade_str = "ItemGrade_1"; break;
                    case CommonPrize.CommonType.Item_마법:
                        grade_str = "ItemGrade_2"; break;
                    case CommonPrize.CommonType.Item_희귀:
                        grade_str = "ItemGrade_3"; break;
                    case CommonPrize.CommonType.Item_전설:
                        grade_str = "ItemGrade_4"; break;
                    case CommonPrize.CommonType.Item_신물:
                        grade_str = "ItemGrade_5"; break;
                        
                    case CommonPrize.CommonType.Item_하급이상:
                        grade_str = "ItemGradeAbove_0"; break;
                    case CommonPrize.CommonType.Item_일반이상:
                        grade_str = "ItemGradeAbove_1"; break;
                    case CommonPrize.CommonType.Item_마법이상:
                        grade_str = "ItemGradeAbove_2"; break;
                    case CommonPrize.CommonType.Item_희귀이상:
                        grade_str = "ItemGradeAbove_3"; break;
                    case CommonPrize.CommonType.Item_전설이상:
                        grade_str = "ItemGradeAbove_4"; break;
                    case CommonPrize.CommonType.Item_신물이상:
                        grade_str = "ItemGrade_5"; break;
                        
                    case CommonPrize.CommonType.Item_Fixed:
                        // For a fixed item, param1 holds the item code. The grade read for that
                        // code from the item table builds the sprite name, so grade 3 gives
                        // "ItemGrade_3".
                        int item_grade = ItemUtil.GetIntValue(prize.GetParam(CommonPrize.ParamType.param1).ToString(), ItemUtil.DbAtrbBase.grade);
                        grade_str = string.Format("ItemGrade_{0}", item_grade); break;
                    default:
                        break;
                
                }

                if(prize.Type == CommonPrize.CommonType.Item_Fixed)
                {
                    sprt_item_fixed_grade.spriteName = grade_str;
                    // The item icon texture is loaded from the same item code.
                    ItemUtil.SetItemIconFromCode(txur_item, prize.GetParam(CommonPrize.ParamType.param1).ToString());
                    _06_item_fixed_go.SetActive(true);
                }
                else if(prize.Type >= CommonPrize.CommonType.Item_하급 && prize.Type <= CommonPrize.CommonType.Item_신물)
                {
                    sprt_item_grade_grade.spriteName = grade_str;
                    _07_item_grade_go.SetActive(true);
                }
                else if(prize.Type >= CommonPrize.CommonType.Item_하급이상 && prize.Type <= CommonPrize.CommonType.Item_신물이상)
                {
                    sprt_item_grade_above_grade.spriteName = grade_str;
                    _08_item_grade_above_go.SetActive(true);
                }
            }
        }
        else if(prize.IsPicture == true)
        {
            lbl_count.gameObject.SetActive(false);
            
            // A random picture gets its own icon. Pic_Normal and Pic_Advanced use shop icon
            // sprites. Every other picture type gets a grade frame.
            if(prize.Type == CommonPrize.CommonType.Pic_Ran)
            {   
                _05_pic_ran_go.SetActive(true);
            }
            else if(prize.Type == CommonPrize.CommonType.Pic_Normal || prize.Type == CommonPrize.CommonType.Pic_Advanced)
            {   
                string _str = string.Empty;
                
                if(prize.Type == CommonPrize.CommonType.Pic_Advanced){
                    _str = "picture_002_01";
                } else if(prize.Type == CommonPrize.CommonType.Pic_Normal){
                    _str = "picture_001_01";
                }
                
                sprt_pic_shop_icon.spriteName = _str;
                _04_pic_shop_go.SetActive(true);
            }
            else
            {   
                string grade_str = string.Empty;
                
                switch(prize.Type)
                {
                    case CommonPrize.CommonType.Pic_E: grade_str = "grade_0"; break;
                    case CommonPrize.CommonType.Pic_D: grade_str = "grade_1"; break;
                    case CommonPrize.CommonType.Pic_C: grade_str = "grade_2"; break;
                    case CommonPrize.CommonType.Pic_B: grade_str = "grade_3"; break;
                    case CommonPrize.CommonType.Pic_A: grade_str = "grade_4"; break;
                    case CommonPrize.CommonType.Pic_S: grade_str = "grade_5"; break;
                    case CommonPrize.CommonType.Pic_Fixed: 
                        // For a fixed picture, param1 is cast to uint and passed through
                        // Util.GetHeroPersonCode, and the returned number names the sprite; a
                        // result of 2 gives "grade_2".
                        uint tmp_person_code = Util.GetHeroPersonCode((uint)prize.GetParam(CommonPrize.ParamType.param1));
                        grade_str = string.Format("grade_{0}", tmp_person_code);
                        break;
                    
                }
                
                // A fixed picture uses the fixed variant; any other picture type reaching this
                // point uses the grade variant.
                if(prize.Type == CommonPrize.CommonType.Pic_Fixed)
                {
                    sprt_pic_fixed_grade.spriteName = grade_str;
                    _02_pic_fixed_go.SetActive(true);
                }
                else if(prize.Type >=CommonPrize.CommonType.Pic_E || prize.Type <=CommonPrize.CommonType.Pic_S)
                {
                    sprt_pic_grade_grade.spriteName = grade_str;
                    _03_pic_grade_go.SetActive(true);
                }
            }
        }
        else
        {
            // Only currency and stat rewards show the count label.
            lbl_count.gameObject.SetActive(true);
            
            string prite_str = string.Empty;
        
            // Currencies map to named icons, and the stat reward types map to stat_0 through
            // stat_6. Any other type is reported through Util.Assert and leaves the sprite name
            // empty.
            switch(prize.Type)
            {
                case CommonPrize.CommonType.Gold:   prite_str = "icon_goldcoin"; break;
                case CommonPrize.CommonType.Silver: prite_str = "icon_silvercoin"; break;
                case CommonPrize.CommonType.Food:   prite_str = "icon_food"; break;
                case CommonPrize.CommonType.Fpoint: prite_str = "icon_fspoint"; break;
                case CommonPrize.CommonType.Stone:  prite_str = "polish_stone"; break;

                case CommonPrize.CommonType.Cherry_Ran: prite_str = "stat_0"; break;
                case CommonPrize.CommonType.Cherry_Str: prite_str = "stat_1"; break;
                case CommonPrize.CommonType.Cherry_Spd: prite_str = "stat_2"; break;
                case CommonPrize.CommonType.Cherry_Spr: prite_str = "stat_3"; break;
                case CommonPrize.CommonType.Cherry_Int: prite_str = "stat_4"; break;
                case CommonPrize.CommonType.Cherry_Vit: prite_str = "stat_5"; break;
                case CommonPrize.CommonType.Cherry_Exp: prite_str = "stat_6"; break;                
                  
                default: 
                    Util.Assert(false, "Error : Wrong message prize type");
                    break;
            }
            
            sprt_goods_icon.spriteName = prite_str;
            _01_goods_go.SetActive(true);
        }
    }
}
