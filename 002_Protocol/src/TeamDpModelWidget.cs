using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a team's heroes as models on the troop grid: each hero stands in the grid frame
/// "Frame_&lt;x&gt;_&lt;y&gt;" of its position.
/// </summary>
public class TeamDpModelWidget
{
	public class DpHeroModel
	{
		public GameObject _heroModelFrame;
		public GameObject _heroModelGo;
	}

	Transform _troopTr;
	Dictionary<uint, DpHeroModel> _modelDic = new Dictionary<uint, DpHeroModel>();

	public void Init(Transform troopTr)
	{
		_troopTr = troopTr;
	}

	public void Uninit()
	{
		Clear();
		_troopTr = null;
	}

	public void Activate()
	{
		_troopTr.gameObject.SetActive(true);
	}

	public void Deactivate()
	{
		Clear();
	}

	/// <summary>
	/// Replaces the shown models by the team's; with flip they face the other way.
	/// </summary>
	public void Renew(TeamData.Team team, bool flip)
	{
		Clear();
		foreach (TeamData.Team.DpHero dpHero in team._dpHeroList)
		{
			DpHeroModel model = new DpHeroModel();
			model._heroModelFrame = _troopTr.Find(string.Format("Frame_{0}_{1}", dpHero._pos._x, dpHero._pos._y)).gameObject;
			model._heroModelGo = Pj1._gameMgr.PopHeroModel(model._heroModelFrame, dpHero._code.ToString());
			model._heroModelGo.transform.localScale = new Vector3(flip ? -1f : 1f, 1f, 1f);
			_modelDic[dpHero._id] = model;
		}
	}

	public DpHeroModel GetDpHeroModel(uint heroId)
	{
		DpHeroModel model;
		return _modelDic.TryGetValue(heroId, out model) ? model : null;
	}

	void Clear()
	{
		foreach (DpHeroModel model in _modelDic.Values)
			Pj1._gameMgr.GiveBackHeroModel(model._heroModelGo);
		_modelDic.Clear();
	}
}
