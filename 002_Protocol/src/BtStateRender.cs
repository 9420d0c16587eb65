using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tints hero models by their state (stone, gold, freeze, poison) after the animation has run,
/// on top of the color that selection darkening gave the model.
/// </summary>
public class BtStateRender
{
	Dictionary<GameObject, Color> _baseColorDict;

	public void Init()
	{
		_baseColorDict = new Dictionary<GameObject, Color>();
	}

	public void Uninit()
	{
		_baseColorDict = null;
	}

	/// <summary>
	/// Remembers the color an object was given; white means no tint and is forgotten.
	/// </summary>
	public void SetColor(GameObject go, Color color)
	{
		if (color == Color.white)
		{
			_baseColorDict.Remove(go);
		}
		else
		{
			_baseColorDict[go] = color;
		}
	}

	public void LateUpdate()
	{
		foreach (BtHero hero in Pj1._battlePlayer.GetHeroList())
		{
			GameObject modelGo = hero._heroCmpt._heroModelGo;
			Color color = _baseColorDict.ContainsKey(modelGo) ? _baseColorDict[modelGo] : Color.white;
			string stateStrSet = hero.GetStateStrSet();
			foreach (KeyValuePair<string, Color> kvp in kStateColorDict)
			{
				if (stateStrSet.Contains(kvp.Key))
				{
					color *= kvp.Value;
				}
			}
			Spine.Skeleton skeleton = hero.GetHeroSkelAni().skeleton;
			skeleton.r = color.r;
			skeleton.g = color.g;
			skeleton.b = color.b;
		}
	}

	static readonly Dictionary<string, Color> kStateColorDict = new Dictionary<string, Color>()
	{
		{ BtHero.State.stone.ToString(), new Color(0.5f, 0.5f, 0.5f, 1f) },
		{ BtHero.State.gold.ToString(), new Color(1f, 0.85f, 0.2f, 1f) },
		{ BtHero.State.freeze.ToString(), new Color(0.5f, 0.8f, 1f, 1f) },
		{ BtHero.State.poison.ToString(), new Color(0.6f, 1f, 0.6f, 1f) },
	};
}
