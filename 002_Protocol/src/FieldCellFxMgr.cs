/*
 * Init builds every glow object once, hidden, and must run before Update or Uninit. Update is
 * called each frame, rebuilds the occupancy grid from the battle player's heroes and switches only
 * the glows whose state differs. With no active battle sequence the grid stays all false, so every
 * glow goes out.
 */
using UnityEngine;

/// <summary>
/// One glow per cell of the 7x3 field, lit under every living hero so the grid shows who stands
/// where.
/// </summary>
public class FieldCellFxMgr
{
	GameObject[,] _cellFxGoArr;

	public void Init()
	{
		_cellFxGoArr = new GameObject[7, 3];
		Object fxRes = ResourcesBundle.Load("BattleFx/FX_FieldCell");
		for (int x = 0; x < 7; ++x)
		{
			for (int y = 0; y < 3; ++y)
			{
				GameObject fxGo = Util.CreateGameObject(fxRes, null);
				fxGo.transform.position = Util.GetScrPos(x, y);
				fxGo.SetActive(false);
				_cellFxGoArr[x, y] = fxGo;
			}
		}
	}

	public void Uninit()
	{
		foreach (GameObject fxGo in _cellFxGoArr)
		{
			GameObject.Destroy(fxGo);
		}
		_cellFxGoArr = null;
	}

	public void Update()
	{
		bool[,] isOccupied = new bool[7, 3];
		if (Pj1._battlePlayer.IsActiveBattleSeq())
		{
			foreach (BtHero hero in Pj1._battlePlayer.GetHeroList())
			{
				BtPos pos = hero.GetPos();
				// Heroes off the grid, such as x = 7 or y = -1, are skipped so they cannot index
				// outside the array. Two heroes on one cell light it once.
				if (hero.IsAlive() && 0 <= pos._x && pos._x < 7 && 0 <= pos._y && pos._y < 3)
				{
					isOccupied[pos._x, pos._y] = true;
				}
			}
		}
		for (int x = 0; x < 7; ++x)
		{
			for (int y = 0; y < 3; ++y)
			{
				if (_cellFxGoArr[x, y].activeInHierarchy != isOccupied[x, y])
				{
					_cellFxGoArr[x, y].SetActive(isOccupied[x, y]);
				}
			}
		}
	}
}
