using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A dungeon map as loaded: its tiles row by row (_maxTileX per row), the tile sprite set, the
/// colors of each layer, up to three backgrounds and the rain.
/// </summary>
public class TileMap
{
	public List<TileData> _tileData = new List<TileData>();
	public int _maxTileX;
	public int _maxTileY;
	public float _tileSize = 1f;
	public float _tileOffsetX;
	public float _tileOffsetY;
	public GameObject _tileSet;

	public Color _tileVertexColor = Color.white;
	public Color _tileTkObjVertexColor = Color.white;
	public Color _upperTkObjVertexColor = Color.white;
	public Color _tileObjPixelColor = Color.white;
	public float _tileObjColorRate;
	public Color _upperObjPixelColor = Color.white;
	public float _upperObjColorRate;

	public Transform _backGroundTexPrefab1;
	public Transform _backGroundTexPrefab2;
	public Transform _backGroundTexPrefab3;
	public bool _backGroundForward1;
	public bool _backGroundForward2;
	public bool _backGroundForward3;
	public Transform _backGroundInstance1;
	public Transform _backGroundInstance2;
	public Transform _backGroundInstance3;

	public bool _rain;
	public GameObject _rainObject;

	/// <summary>
	/// The center of a tile; rows go down the screen, and odd rows are shifted by the X offset.
	/// </summary>
	public Vector3 GetGamePosition(int tileIdx)
	{
		int x = tileIdx % _maxTileX;
		int y = tileIdx / _maxTileX;
		return new Vector3(x * _tileSize + (y % 2) * _tileOffsetX, -y * _tileSize + _tileOffsetY, 0f);
	}

	/// <summary>
	/// A position on the tile for the slot of a layer (1 tk object, 2 upper tk object, 3 tile object,
	/// 4 upper object, 5 node, 6 sub tile): higher layers and slots come nearer the camera.
	/// </summary>
	public Vector3 GetGamePosition(int tileIdx, int slot, int layer)
	{
		Vector3 pos = GetGamePosition(tileIdx);
		pos.z = -0.01f * layer - 0.001f * slot;
		return pos;
	}

	public void SetRain(bool isOn, bool withSound)
	{
		if (_rainObject == null)
		{
			_rainObject = Util.CreateGameObject(ResourcesBundle.Load("Map/Rain"), null);
		}
		_rainObject.SetActive(isOn);
		if (isOn && withSound)
		{
			Pj1._soundMgr.AddSound("sfx_rain");
		}
	}

	public void Clear()
	{
		foreach (TileData data in _tileData)
		{
			foreach (Transform nodeTr in data._nodeInstances.Values)
			{
				GameObject.Destroy(nodeTr.gameObject);
			}
		}
		_tileData.Clear();
		Transform[] backGroundInstances = { _backGroundInstance1, _backGroundInstance2, _backGroundInstance3 };
		foreach (Transform backGroundTr in backGroundInstances)
		{
			if (backGroundTr != null)
			{
				GameObject.Destroy(backGroundTr.gameObject);
			}
		}
		_backGroundInstance1 = _backGroundInstance2 = _backGroundInstance3 = null;
		if (_rainObject != null)
		{
			GameObject.Destroy(_rainObject);
			_rainObject = null;
		}
	}
}
