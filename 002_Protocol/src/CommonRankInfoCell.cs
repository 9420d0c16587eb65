using UnityEngine;

/// <summary>
/// A ranking row of a VerticalScroll: a copy of the sample row showing rank, name and score.
/// </summary>
public class CommonRankInfoCell : VerticalScrollCell
{
	private GameObject _go;

	public void Init(GameObject sample, int rank, string name, int score)
	{
		_go = Util.AddUiObj(sample.transform.parent.gameObject, sample, true);
		width = _go.GetComponent<BoxCollider>().size.x;
		height = _go.GetComponent<BoxCollider>().size.y;

		_go.transform.Find("Label_Rank").GetComponent<UILabel>().text = rank.ToString();
		_go.transform.Find("Label_Name").GetComponent<UILabel>().text = name;
		_go.transform.Find("Label_Score").GetComponent<UILabel>().text = score.ToString();
		_go.SetActive(true);
		Active();
	}

	public override void Uninit()
	{
		base.Uninit();
		Object.Destroy(_go);
		_go = null;
	}

	public override GameObject GetGameObject()
	{
		return _go;
	}
}
