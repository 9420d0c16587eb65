using UnityEngine;

/// <summary>
/// One category button of a book's contents list: its name, its owned/total count, whether it is
/// selected, and for collections whether it is complete and its prize taken. Draw shows the
/// values set.
/// </summary>
public class BookContentsCell : VerticalScrollCell
{
	private GameObject _go = null;

	public string Name { get; set; }
	public string Count { get; set; }
	public string PageId { get; set; }
	public bool Select { get; set; }
	public bool Complete { get; set; }
	public bool Acquired { get; set; }

	public void Init(GameObject go, GameObject parent)
	{
		_go = Util.AddUiObj(parent, go, true);

		Vector3 size = _go.GetComponent<BoxCollider>().size;
		width = size.x;
		height = size.y;
		Gap = new Vector3(0f, 4f, 0f);
	}

	public override void Uninit()
	{
		base.Uninit();
		GameObject.Destroy(_go);
		_go = null;
	}

	public override void Active()
	{
		base.Active();
		Draw();
		_go.SetActive(true);
	}

	public override void Deactive()
	{
		base.Deactive();
		_go.SetActive(false);
	}

	public override GameObject GetGameObject() {return _go;}

	public void Draw()
	{
		_go.transform.Find("Label_Name").GetComponent<UILabel>().text = Name;
		_go.transform.Find("Label_Count").GetComponent<UILabel>().text = Count;
		_go.transform.Find("Sprite_Select").gameObject.SetActive(Select);
		_go.transform.Find("Sprite_Complete").gameObject.SetActive(Complete && Acquired);
		_go.transform.Find("Sprite_Reward").gameObject.SetActive(Complete && !Acquired);
	}
}
