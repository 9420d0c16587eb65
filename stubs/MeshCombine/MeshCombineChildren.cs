// Stands in for the MeshCombineChildren helper script, which merges child meshes; there are no
// meshes to merge here.
public class MeshCombineChildren : UnityEngine.MonoBehaviour
{
}
