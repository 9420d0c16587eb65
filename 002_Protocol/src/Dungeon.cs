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

	string _dungeonTypeName;
	TileMapMgr _tileMapMgr;
	GameObject _mapGo;
	DgNode _curNode;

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
			if (node.GetNodeId()._pathId == curPathId && node.GetNodeId()._nodeNo == curNodeNo)
			{
				_curNode = node;
			}
		}

		_btResultWinPage = new BtResultPage("UiPage/UI_BattleResult_Win");
		_btResultLosePage = new BtResultPage("UiPage/UI_BattleResult_Lose");
		_cinemaPlayer = new CinemaPlayer();
		_cinemaPlayer.Init();
	}

	public void Uninit()
	{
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

	public string GetDungeonTypeName()
	{
		return _dungeonTypeName;
	}
}
