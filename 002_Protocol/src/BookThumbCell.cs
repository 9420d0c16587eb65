/*
 * Represents one hero thumbnail in the book's vertical scroll. Init clones a sample UI object
 * under a parent and finds its thumbnail texture and grade sprites. The owner then sets
 * PersonCode, Grade and Collected, and DrawTexture later loads the images from those values.
 * Collected only tints, so it can be set before or after DrawTexture.
 */
using UnityEngine;


public class BookThumbCell : VerticalScrollCell
{
	private GameObject _go						= null;
	private bool isCollected;
	private string personCode;
	private string grade;

	private UITexture txur_thumb				= null;
	private UISprite sprt_grade					= null;
	private UISprite sprt_grade_bg				= null;

	public void Init(GameObject go, GameObject parent)
	{
		_go = Util.AddUiObj(parent, go, true);
		// Each child is optional here; a child that is not found leaves its field null.
		if (_go.transform.FindChild("Sprite_Thumb") != null) {txur_thumb			= _go.transform.Find("Sprite_Thumb").GetComponent<UITexture>();}
		if (_go.transform.FindChild("Sprite_Grade") != null) {sprt_grade			= _go.transform.FindChild("Sprite_Grade").GetComponent<UISprite>();}
		    if (sprt_grade != null) {sprt_grade.spriteName = string.Empty;}
		if (_go.transform.FindChild("Sprite_Grade_Bg") != null) {sprt_grade_bg		= _go.transform.FindChild("Sprite_Grade_Bg").GetComponent<UISprite>();}
		    if (sprt_grade_bg != null) {sprt_grade_bg.spriteName = string.Empty;}


		// The collider is shrunk by 5 on each axis, and that size becomes the cell's layout width
		// and height, with an 8-unit gap. For example, a 100x120 collider gives a 95x115 cell.
		Vector3 size = _go.GetComponent<BoxCollider>().size;
		size.x				-= 5f;
		size.y				-= 5f;
		width				 = size.x;
		height				 = size.y;
		Gap					 = new Vector3(8f, 8f, 0f);
		_go.GetComponent<BoxCollider>().size = size;

		Active();
	}

	public override void Uninit()
	{
		base.Uninit();
		personCode			= null;
		grade				= null;

		txur_thumb			= null;
		sprt_grade			= null;
		sprt_grade_bg		= null;

		// Ends the cell: _go is null afterwards, so the cell is not reused.
		Destroy(_go);
		_go					= null;
	}

	public override void Active()
	{
		base.Active();
		_go.SetActive(true);
	}

	public override void Deactive()
	{
		base.Deactive();
		_go.SetActive(false);
	}

	public override GameObject GetGameObject() {return _go;}

	public string PersonCode
	{
		get {return personCode;}
		set 
		{
			personCode					 = value;
			// Renames the clone, e.g. to "PersonCode_123"; before Init there is no object to
			// rename.
			if (_go != null) {_go.name	 = string.Format("PersonCode_{0}", personCode);}
		}
	}

	public string Grade 
	{
		get {return grade;} 
		set	{grade										 = value;}
	}

	public bool Collected	
	{
		get {return isCollected;}
		set 
		{
			isCollected = value;
			if (txur_thumb != null)
			{
				// Uncollected heroes are tinted grey with the thumbnail at quarter alpha;
				// collected ones go back to white and full alpha.
				if (!isCollected)
				{
					txur_thumb.color							 = Color.grey;
					txur_thumb.alpha							 = 0.25f;
					sprt_grade.color							 = Color.grey;
					sprt_grade_bg.color							 = Color.grey;
				}
				else
				{
					txur_thumb.color							 = Color.white;
					txur_thumb.alpha							 = 1f;
					sprt_grade.color							 = Color.white;
					sprt_grade_bg.color							 = Color.white;
				}
			}
		}
	}

	public void DrawTexture()
	{
		if (txur_thumb != null)
		{
			// Grade letters map to 1 (E) through 7 (SS), and any other value keeps 1. The hero
			// code is the person code, a literal 0, then that digit, so "123" with grade "A" gives
			// "12305".
			int code										 = 1;

			switch(grade)
			{
			case "E": code								= 1; break;
			case "D": code								= 2; break;
			case "C": code								= 3; break;
			case "B": code								= 4; break;
			case "A": code								= 5; break;
			case "S": code								= 6; break;
			case "SS":code								= 7; break;
			}
			string heroCode								 = string.Format("{0}0{1}", personCode, code);
			// personCode must be numeric here because it is converted to an unsigned integer.
			string thumbSpriteName						 = Util.GetHeroThumbSpriteName(System.Convert.ToUInt32(personCode), true);
			string heroGradeSpriteName					 = Util.GetHeroGradeSpriteName(heroCode);
			string heroGradeBgSpriteName				 = Util.GetHeroGradeBgSpriteName(heroCode);

			Util.SetHeroThumb(txur_thumb, thumbSpriteName, UIDrawCall.Clipping.AlphaClip);
			sprt_grade.spriteName						 = heroGradeSpriteName;
			sprt_grade_bg.spriteName					 = heroGradeBgSpriteName;
		}
	}
}
