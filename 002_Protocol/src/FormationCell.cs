/*
 * Binds one formation slot's UI object to a hero and keeps the slot's child widgets in step with
 * its state. Each setter stores its value first and only touches the UI when a GameObject is
 * bound, so Init must run before the UI reflects anything. Assigning Hero fills the hero widgets
 * and then resets CanClick, IsLeader and IsSelect, so callers must set those after Hero. ShowHp
 * has no effect until the next Hero assignment.
 */
using UnityEngine;

using static Pj1;

public class FormationCell
{
	public enum Click
	{
		Invalid,
		영웅추가,
		위치변경,
		리더변경,
		선택불가,
		영웅빼기
	}

	GameObject	go;
	HeroData.Hero 	hero;
	bool		isLeader;
	bool		isSelect;
	/// <summary>
	/// With the default 선택불가, the slot's collider stays off until a hero or another click mode is
	/// set.
	/// </summary>
	Click		canClick = Click.선택불가;
	bool		showHp;
	
	public void	Init(GameObject _go)
    {
		go = _go;
		// Goes through the property so an empty slot hides the Hero child and resets the markers.
		Hero = null;
	}

	public void	Uninit()
    {
		// The hero is cleared while go is still bound, so the widgets are hidden before the
		// reference is dropped.
		Hero = null;
		go = null;
	}

	public GameObject BnCellGo
    {
		get
        {
			return go.transform.Find("Sprite_Slot").gameObject;
		}
	}

	public HeroData.Hero Hero
    {
		get
        {
			return hero;
		}
		set
        {
			hero = value;
			if (hero != null)
            {
				// Returning here leaves the whole setter, so with no bound object the click mode
				// and the leader and select flags are not reset.
				if (go == null)
					return;
				
				string heroThumbName = Util.GetHeroThumbSpriteName(hero._code, false);
				Util.SetHeroThumb(go.transform.Find("Hero/Sprite_HeroThum").GetComponent<UITexture>(), heroThumbName, UIDrawCall.Clipping.None);

				go.transform.FindChild("Hero/Label_Lv").GetComponent<UILabel>().text = string.Format("Lv{0}", hero._level);
				go.transform.FindChild("Hero/Sprite_Class").GetComponent<UISprite>().spriteName = Util.GetHeroClassSpriteName(hero._classType);

				go.transform.FindChild("Hero/Sprite_Grade").GetComponent<UISprite>().spriteName = Util.GetHeroGradeSpriteName(hero._code.ToString());
				go.transform.FindChild("Hero/Sprite_GradeBG").GetComponent<UISprite>().spriteName = Util.GetHeroGradeBgSpriteName(hero._code.ToString());

                // The HP bar child is looked up and may be missing. It shows only if ShowHp was
                // set beforehand. The float cast avoids integer division: an hp of 30 out of 120
                // gives 0.25.
                if (go.transform.Find("Hero/Progress Bar") != null)
                {
                    UISlider sliderHP = go.transform.Find("Hero/Progress Bar").GetComponent<UISlider>();
                    if (sliderHP != null)
                    {
                        sliderHP.gameObject.SetActive(showHp);

                        if (showHp)
                        {
                            sliderHP.value = (float)hero._hp / hero._hpMax;
                        }
                    }
                }

                // Invalid shows no arrow but keeps the collider on, because only 선택불가 disables it.
                CanClick = Click.Invalid;
			}
            else
            {
				CanClick = Click.선택불가;
			}

			IsLeader = false;
			IsSelect = false;
			
			if (go != null)
				go.transform.Find("Hero").gameObject.SetActive(hero != null);
		}
	}

	public Click CanClick
    {
		get
        {
			return canClick;
		}
		set
        {
			canClick = value;

			if (go == null)
				return;
			
			// Select_Arrow serves both 영웅추가 and 위치변경, Select_Arrow2 serves 리더변경, and only 선택불가
			// turns the slot's collider off.
			go.transform.Find("Select_Arrow").gameObject.SetActive(canClick == Click.영웅추가 || canClick == Click.위치변경);
			go.transform.Find("Select_Arrow2").gameObject.SetActive(canClick == Click.리더변경);
			go.transform.Find("Sprite_Slot").GetComponent<BoxCollider>().enabled = !(canClick == Click.선택불가);
		}
	}

	public bool GetCanClick()
	{
		// Uses the same rule as the collider, so it reports exactly whether the slot can receive
		// clicks.
		return !(this.canClick == Click.선택불가);
	}

	public bool IsLeader
    {
		get
        {
			return isLeader;
		}
		set
        {
			isLeader = value;

			if (go == null)
				return;

			// The leader crown needs both a hero and the leader flag, so an empty slot never shows
			// it.
			go.transform.Find("Hero/Sprite_King").gameObject.SetActive(hero != null && isLeader ? true : false);
		}
	}

	public bool IsSelect
    {
		get
        {
			return isSelect;
		}
		set
        {
			isSelect = value;
			
			if (go == null)
				return;
			
			go.transform.Find("Sprite_Select").gameObject.SetActive(isSelect);
			// The delete button always follows the selection highlight.
			go.transform.Find("Bn_Delete").gameObject.SetActive(isSelect);
		}
	}

	public bool ShowHp
	{
		get
		{
			return showHp;
		}
		set
		{
			// Only stores the flag; the HP bar is refreshed when Hero is next assigned.
			showHp = value;
		}
	}
}
