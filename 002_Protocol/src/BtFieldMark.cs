/*
 * Loads the field mark prefab and indexes its 7 by 3 child marks by grid position, starting with
 * all of them hidden. OnMark shows one mark and tints it, OffMark hides one, and OffAll (also
 * called by Deactivate) hides every mark. Positions outside the table are ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class BtFieldMark
{
	private System.Collections.Generic.Dictionary<BtPos, GameObject> _fieldmarkTable = new System.Collections.Generic.Dictionary<BtPos, GameObject>();
	private GameObject _fieldmarkSet = null;

	public void Init()
	{
		// ガイド初期化
		_fieldmarkSet = Util.CreateGameObject(ResourcesBundle.Load("BattleBg/Battle_FieldMark") as GameObject, null);
		Transform trans = _fieldmarkSet.GetComponent<Transform>();

		Util.Assert(_fieldmarkTable.Count == 0, string.Empty);

		for (int x = 0; x < 7; ++ x)
		{
			for (int y = 0; y < 3; ++ y)
			{
				BtPos pos = new BtPos(x, y);

				Util.Assert(! (_fieldmarkTable.ContainsKey(pos)), string.Empty);

				// The child name joins the two digits, so (3,1) gives "field_mark_31". This only
				// works because x stays below 7 and y below 3.
				string path = string.Format("field_mark/field_mark_{0}{1}", x, y);

				GameObject go = trans.FindChild(path).gameObject;

				go.SetActive(false);
				// Lookups depend on BtPos Equals and GetHashCode for matching keys.
				_fieldmarkTable.Add(pos, go);
			}
		}
	}

	public void Uninit()
	{
		// Clearing the table lets a later Init pass its empty-table assert.
		_fieldmarkTable.Clear();
		GameObject.Destroy(_fieldmarkSet);
		_fieldmarkSet = null;
	}

	public void Activate()
	{
	}

	/**
	* デアクティベートで、構成の戻しをします
	*/
	public void Deactivate()
	{
		OffAll();
	}

	//--------------------------

	public void OnMark(BtPos pos, Color color)
	{
		// Positions outside x 0 to 6 and y 0 to 2 return silently.
		if(! (_fieldmarkTable.ContainsKey(pos)))
		{
			return;
		}
		
		GameObject go = _fieldmarkTable[pos];
		
		go.SetActive(true);
		go.GetComponent<tk2dSprite>().color = color;
	}

	public void OffMark(BtPos pos)
	{
		if(! (_fieldmarkTable.ContainsKey(pos)))
		{
			return;
		}
		
		GameObject go = _fieldmarkTable[pos];
		
		go.SetActive(false);
	}

	public void OffAll()
	{
		foreach(GameObject objGo in _fieldmarkTable.Values)
		{
			objGo.SetActive(false);
		}
	}
}
