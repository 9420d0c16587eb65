using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps instances of prefabs for reuse: Pop hands out a free instance (or a new one), GiveBack
/// puts it away inactive under the pool object.
/// </summary>
public class GameObjPool
{
	private GameObject _poolGo;
	private Dictionary<string, GameObject> _prefabDic = new Dictionary<string, GameObject>();
	private Dictionary<string, List<GameObject>> _freeDic = new Dictionary<string, List<GameObject>>();
	private Dictionary<GameObject, string> _usedDic = new Dictionary<GameObject, string>();

	public void Init(string poolGoPath)
	{
		_poolGo = GameObject.Find(poolGoPath);
	}

	/// <summary>
	/// Returns null when no prefab is found at prefabPath.
	/// </summary>
	public GameObject Pop(GameObject parent, string prefabPath, bool keepLocalPos = false, bool keepLocalRot = false, bool keepLocalScale = false)
	{
		GameObject go = null;
		List<GameObject> freeList;
		if (_freeDic.TryGetValue(prefabPath, out freeList) && freeList.Count > 0)
		{
			go = freeList[freeList.Count - 1];
			freeList.RemoveAt(freeList.Count - 1);
		}
		else
		{
			if (!_prefabDic.ContainsKey(prefabPath))
			{
				GameObject prefab = ResourcesBundle.Load(prefabPath) as GameObject;
				if (prefab == null)
					return null;
				_prefabDic.Add(prefabPath, prefab);
			}
			go = Util.CreateGameObject(_prefabDic[prefabPath], null, true);
		}

		_usedDic.Add(go, prefabPath);
		Util.SetParent(parent, go, keepLocalPos, keepLocalRot, keepLocalScale);
		go.SetActive(true);
		return go;
	}

	public void GiveBack(GameObject go)
	{
		string prefabPath = _usedDic[go];
		_usedDic.Remove(go);

		go.SetActive(false);
		go.transform.parent = _poolGo.transform;

		if (!_freeDic.ContainsKey(prefabPath))
			_freeDic.Add(prefabPath, new List<GameObject>());
		_freeDic[prefabPath].Add(go);
	}

	/// <summary>
	/// Destroys the free instances of the prefab and drops the prefab; instances in use stay.
	/// </summary>
	public void UnloadResoruce(string prefabPath)
	{
		List<GameObject> freeList;
		if (_freeDic.TryGetValue(prefabPath, out freeList))
		{
			for (int i = 0; i < freeList.Count; i++)
				Object.Destroy(freeList[i]);
			_freeDic.Remove(prefabPath);
		}

		_prefabDic.Remove(prefabPath);
	}
}
