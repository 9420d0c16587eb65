using UnityEngine;

/// <summary>
/// Sits on a map node object: the node's event and the tk2d node sprite with its normal and lit
/// sprite names.
/// </summary>
public class NodeNameComponent : MonoBehaviour
{
	public string eventName;
	public string nodeNameNormal;
	public string nodeNameLight;
	public GameObject linknodeTkObject;
}
