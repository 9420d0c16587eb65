/*
 * Fills a leader panel from one hero: thumbnail, name from db_hero, and the leader skill's name,
 * description and icon found through the hero's l_skill column. Calling View with null clears
 * every element and unloads the thumbnail's material. The hero last passed to View is exposed
 * through Hero so the popups can report its id. Init only stores the root; visibility changes only
 * through Active and Deactive.
 */
using UnityEngine;

public class Leader
{
    private bool _isActive = false;
    private GameObject _go = null;

    private HeroData.Hero _hero = null;
    /// <summary>
    /// The hero last given to View; null before the first call or after a View with null.
    /// </summary>
    public HeroData.Hero Hero { get { return _hero; } }

    public Leader()
    {
    }

    public void Init(GameObject go)
    {
        _go = go;

    }

    public void Uninit()
    {
        _hero = null;
        _go = null;
    }

    public bool IsActive()
    {
        return _isActive;
    }

    public void Active()
    {
        _isActive = true;
        _go.SetActive(true);
    }

    public void Deactive()
    {
        _isActive = false;
        _go.SetActive(false);
    }

    public bool OnGameEvent(Pj1.GameEvent gameEvent, object eventData)
    {
        return false;
    }

    public void OnClick(GameObject uiObj)
    {
    }

    /// <summary>
    /// Each child is looked up by name, and only elements whose component was found are updated, so
    /// a panel lacking a label or sprite component skips that part.
    /// </summary>
    public void View(HeroData.Hero leader)
    {
        _hero = leader;

        UILabel lbl_name = _go.transform.Find("Label_Name").GetComponent<UILabel>();
        UILabel lbl_skill_name = _go.transform.Find("Label_SkillName").GetComponent<UILabel>();
        UILabel lbl_skill_desc = _go.transform.Find("Label_Option").GetComponent<UILabel>();
        UISprite spr_skill = _go.transform.Find("Sprite_LeaderSkill").GetComponent<UISprite>();
        UITexture texture = _go.transform.Find("Sprite_Thumb").GetComponent<UITexture>();

        if (texture != null)
        {
            if (leader != null)
            {
                string File_Path = Util.GetHeroThumbSpriteName(leader._code, false);
                Util.SetHeroThumb(texture, File_Path, UIDrawCall.Clipping.None);
            }
            else
            {
                // Without a hero, the material is unloaded through ResourcesBundle before the
                // references are cleared, leaving the thumbnail empty.
                ResourcesBundle.UnloadAsset(texture.material);
                texture.material = null;
                texture.mainTexture = null;
            }
        }

        if (lbl_name != null)
        {
            if (leader != null)
            {
                lbl_name.text = TableData.GetStr("db_hero", leader._code.ToString(), "name");
            }
            else
            {
                lbl_name.text = string.Empty;
            }
        }

        if (lbl_skill_name != null)
        {
            if (leader != null)
            {
                // A null, empty or "0" skill code means the hero has no leader skill. The name
                // label then shows the text_no_leader_skill message, while the description and
                // icon below are blanked.
                string skillCode = TableData.GetStr("db_hero", leader._code.ToString(), "l_skill");

                if (skillCode != null && skillCode != string.Empty && skillCode != string.Empty && skillCode != "0")
                {
                    lbl_skill_name.text = TableData.GetStr("db_skill", skillCode, "name");
                }
                else
                {
                    lbl_skill_name.text = TableData.GetStr("db_text_ui", "text_no_leader_skill", "text");
                }
            }
            else
            {
                lbl_skill_name.text = string.Empty;
            }
        }

        if (lbl_skill_desc != null)
        {
            if (leader != null)
            {
                // The l_skill lookup is repeated for each element. The description text passes
                // through BattleUi.MakeNGUIColorText before display.
                string skillCode = TableData.GetStr("db_hero", leader._code.ToString(), "l_skill");

                if (skillCode != null && skillCode != string.Empty && skillCode != string.Empty && skillCode != "0")
                {
                    lbl_skill_desc.text = BattleUi.MakeNGUIColorText(TableData.GetStr("db_skill", skillCode, "desc"));
                }
                else
                {
                    lbl_skill_desc.text = string.Empty;
                }
            }
            else
            {
                lbl_skill_desc.text = string.Empty;
            }
        }

        if (spr_skill != null)
        {
            if (leader != null)
            {
                string skillCode = TableData.GetStr("db_hero", leader._code.ToString(), "l_skill");

                if (skillCode != null && skillCode != string.Empty && skillCode != string.Empty && skillCode != "0")
                {
                    // The skill code itself serves as the sprite name of the skill icon.
                    spr_skill.spriteName = skillCode;
                }
                else
                {
                    spr_skill.spriteName = string.Empty;
                }
            }
            else
            {
                spr_skill.spriteName = string.Empty;
            }
        }
    }
}
