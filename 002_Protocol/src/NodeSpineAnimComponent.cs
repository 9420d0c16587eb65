using UnityEngine;

/// <summary>
/// Sits on a map node object whose tile has an animated Spine object, to play it from the node.
/// </summary>
public class NodeSpineAnimComponent : MonoBehaviour
{
	public SkeletonAnimation skeletonAnimation;
}
