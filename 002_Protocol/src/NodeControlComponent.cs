using UnityEngine;

/// <summary>
/// Sits on a map node object and tells which tile holds the node.
/// </summary>
public class NodeControlComponent : MonoBehaviour
{
	public TileData _tileData;
}
