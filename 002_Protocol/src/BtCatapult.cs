/*
 * Creates the catapult from its prefab, places it on the grid according to the battle player's
 * mode, and starts its "Idle" animation; Uninit destroys it.
 */
using UnityEngine;

public class BtCatapult
{
	public GameObject _catapultGo = null;

	public void Init()
	{
		_catapultGo = Util.CreateGameObject(ResourcesBundle.Load("Battle/BattleObj_Catapult"), null);

		BtPos pos;
		pos = new BtPos();

		Vector3 scale = _catapultGo.transform.localScale;
		// Siege places it at column -1, left of the grid. BeSiege places it at column 7 and
		// mirrors it by negating scale.x. Any other mode leaves pos at the zeroed default (0,0).
		if(Pj1._battlePlayer._mode == BattlePlayer.Mode.Siege)
		{
			pos._x = -1;
			pos._y = 0;
		}
		else if(Pj1._battlePlayer._mode == BattlePlayer.Mode.BeSiege)
		{
			pos._x = 7;
			pos._y = 0;

			scale.x *= -1;
		}

		_catapultGo.transform.position = Util.GetScrPos(pos, 1.0f);
		_catapultGo.transform.localScale = scale;
		
		Ani.Play(_catapultGo.transform.GetComponent<SkeletonAnimation>(), "Idle");
	}

	public void Uninit()
	{
		GameObject.Destroy(_catapultGo);
		_catapultGo = null;
	}
}
