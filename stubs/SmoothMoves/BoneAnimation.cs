// Stands in for the SmoothMoves bone animation package: its component, with no state the code reads.
namespace SmoothMoves
{
	public class BoneAnimation : UnityEngine.MonoBehaviour
	{
	}
}
