using System.Xml;
using UnityEngine;

/// <summary>
/// A castle wall of a siege battle: an object on its field cell with an hp label.
/// </summary>
public class BtWall
{
	public string _iid;
	public int _hp;
	public int _maxHp;
	GameObject _wallGo;

	public void Init(XmlNode wallNode)
	{
		_iid = wallNode.Attributes["iid"].Value;
		_hp = Util.ToInt32(wallNode.Attributes["hp"].Value);
		_maxHp = wallNode.Attributes["hp_max"] != null ? Util.ToInt32(wallNode.Attributes["hp_max"].Value) : _hp;
		_wallGo = Util.CreateGameObject(ResourcesBundle.Load("Battle/BattleObj_Wall"), null);
		_wallGo.transform.position = Util.GetScrPos(Util.ToInt32(wallNode.Attributes["x"].Value), Util.ToInt32(wallNode.Attributes["y"].Value));
		ShowHp();
	}

	public void Uninit()
	{
		GameObject.Destroy(_wallGo);
		_wallGo = null;
	}

	/// <summary>
	/// hpChange is negative for damage; curHp is the hp the core reports after it. A broken wall
	/// disappears.
	/// </summary>
	public void ApplyHpChange(int hpChange, int curHp)
	{
		_hp = curHp;
		Pj1._battleFxMgr.Play(hpChange < 0 ? "FX_Wall_Hit" : "FX_Wall_Repair", _wallGo.transform, 1);
		ShowHp();
		if (_hp <= 0)
		{
			_wallGo.SetActive(false);
		}
	}

	void ShowHp()
	{
		_wallGo.transform.Find("Label_Hp").GetComponent<UILabel>().text = string.Format("{0}/{1}", _hp, _maxHp);
	}
}
