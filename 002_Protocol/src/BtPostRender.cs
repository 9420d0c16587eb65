using UnityEngine;

/// <summary>
/// Runs after the battle objects have moved in a frame: every living hero's header UI is put over
/// the hero's head.
/// </summary>
public class BtPostRender
{
	Vector3 _headerOffset;

	public void Init()
	{
		_headerOffset = new Vector3(0f, kHeaderHeight, 0f);
	}

	public void Uninit()
	{
	}

	public void Update()
	{
		foreach (BtHero hero in Pj1._battlePlayer.GetHeroList())
		{
			if (hero._heroCmpt.gameObject.activeInHierarchy)
			{
				hero._heroCmpt.GetHeroHeaderUi().transform.position = hero._heroCmpt.transform.position + _headerOffset;
			}
		}
	}

	const float kHeaderHeight = 0.45f;
}
