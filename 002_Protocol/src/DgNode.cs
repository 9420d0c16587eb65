using UnityEngine;

/// <summary>
/// A node of the dungeon map, made from the map's node object named "node_{pathId}_{nodeNo}".
/// </summary>
public class DgNode
{
	public struct NodeId
	{
		public int _pathId;
		public int _nodeNo;

		public NodeId(int pathId, int nodeNo)
		{
			_pathId = pathId;
			_nodeNo = nodeNo;
		}
	}

	NodeId _nodeId;

	public DgNode(Transform nodeTr)
	{
		string[] parts = nodeTr.name.Split('_');
		_nodeId = new NodeId(Util.ToInt32(parts[1]), Util.ToInt32(parts[2]));
	}

	public NodeId GetNodeId()
	{
		return _nodeId;
	}
}
