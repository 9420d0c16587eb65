using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One tile of a dungeon map and what stands on it. The dictionaries are keyed by slot number on the
/// tile: sub tiles, tk2d objects (tile and upper layer), prefab objects (tile and upper layer) and
/// the map nodes (path id in X, node number in Y), each with the instance built for it.
/// </summary>
public class TileData
{
	public int _tileindex = -1;
	public bool _tileReverse;
	public Vector3 _tilePosition;
	public Transform _tileInstance;

	public Dictionary<int, int> _tileSubIndex = new Dictionary<int, int>();
	public Dictionary<int, bool> _tileSubReverses = new Dictionary<int, bool>();
	public Dictionary<int, Transform> _tileSubInstances = new Dictionary<int, Transform>();

	public Dictionary<int, int> _tileTkObjIndex = new Dictionary<int, int>();
	public Dictionary<int, bool> _tileTkObjReverse = new Dictionary<int, bool>();
	public Dictionary<int, Transform> _tileTkObjInstances = new Dictionary<int, Transform>();

	public Dictionary<int, int> _upperTkObjIndex = new Dictionary<int, int>();
	public Dictionary<int, float> _upperTkObjRotates = new Dictionary<int, float>();
	public Dictionary<int, Transform> _upperTkObjInstances = new Dictionary<int, Transform>();

	public Dictionary<int, Transform> _tileObjPrefabs = new Dictionary<int, Transform>();
	public Dictionary<int, bool> _tileObjReverse = new Dictionary<int, bool>();
	public Dictionary<int, Transform> _tileObjInstances = new Dictionary<int, Transform>();

	public Dictionary<int, Transform> _upperObjPrefabs = new Dictionary<int, Transform>();
	public Dictionary<int, float> _upperObjRotates = new Dictionary<int, float>();
	public Dictionary<int, Transform> _upperObjInstances = new Dictionary<int, Transform>();

	public Dictionary<int, int> _nodeIndexXs = new Dictionary<int, int>();
	public Dictionary<int, int> _nodeIndexYs = new Dictionary<int, int>();
	public Dictionary<int, Transform> _nodeInstances = new Dictionary<int, Transform>();
}
