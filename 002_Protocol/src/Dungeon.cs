using System.Collections;
using UnityEngine;

/// <summary>
/// One entered dungeon map: the built tile map with its nodes, the node the party stands on, the
/// marker dice, the story cinemas and the node battle result popups.
/// </summary>
public class Dungeon
{
	public int _mapId;
	public int _curPathId;
	public ArrayList _diceNoList = new ArrayList();
	public CinemaPlayer _cinemaPlayer;
	public BtResultPage _btResultWinPage;
	public BtResultPage _btResultLosePage;
	public MapCamController _mapCamController;
	public CinemaTrigger _cinemaTrigger;

	string _dungeonTypeName;
	TileMapMgr _tileMapMgr;
	GameObject _mapGo;
	DgNode _curNode;
	DgNode _lastNode;

	/// <summary>
	/// The type is "normal" for a chapter map and "temple" for a daily dungeon. Pj1._dungeon must
	/// already be this dungeon, since the map builder reads its camera and path.
	/// </summary>
	public void Init(int mapId, string dungeonTypeName, int curPathId, int curNodeNo)
	{
		_mapId = mapId;
		_dungeonTypeName = dungeonTypeName;
		_curPathId = curPathId;
		_mapCamController = new MapCamController(Camera.main);

		_tileMapMgr = new TileMapMgr();
		_mapGo = _tileMapMgr.CreateMapObject(mapId.ToString());
		_tileMapMgr.CreateBackGround();
		_tileMapMgr.RebuildTileMap();
		foreach (Transform nodeTr in _mapGo.transform.Find("Nodes"))
		{
			DgNode node = new DgNode(nodeTr);
			nodeTr.gameObject.AddComponent<BoxCollider>();
			Util.Register_GameMgr_OnClick(nodeTr.gameObject.AddComponent<UIButtonMessage>());
			if (_lastNode == null || node.GetNodeId()._nodeNo > _lastNode.GetNodeId()._nodeNo)
			{
				_lastNode = node;
			}
			if (node.GetNodeId()._pathId == curPathId && node.GetNodeId()._nodeNo == curNodeNo)
			{
				_curNode = node;
			}
		}

		_btResultWinPage = new BtResultPage("UiPage/UI_BattleResult_Win");
		_btResultLosePage = new BtResultPage("UiPage/UI_BattleResult_Lose");
		_cinemaPlayer = new CinemaPlayer();
		_cinemaPlayer.Init();
		_cinemaTrigger = new CinemaTrigger();
		_cinemaTrigger.Init(mapId.ToString());
	}

	public void Uninit()
	{
		_cinemaTrigger.Uninit();
		_tileMapMgr.Clear();
		GameObject.Destroy(_mapGo);
		_curNode = null;
	}

	public void Update()
	{
		_tileMapMgr.UpdateCullingTile();
		_cinemaPlayer.Update();
	}

	public DgNode GetCurNode()
	{
		return _curNode;
	}

	public void SetCurNode(DgNode node)
	{
		_curNode = node;
	}

	/// <summary>
	/// The last node is the one with the highest number; winning it clears the map.
	/// </summary>
	public bool IsLastNode(DgNode node)
	{
		return node.GetNodeId().Equals(_lastNode.GetNodeId());
	}

	/// <summary>
	/// The map and its backgrounds are hidden while a node battle is shown.
	/// </summary>
	public void SetVisible(bool visible)
	{
		_mapGo.SetActive(visible);
		_tileMapMgr.SetVisibleBackGround(visible);
	}

	public string GetDungeonTypeName()
	{
		return _dungeonTypeName;
	}
}
