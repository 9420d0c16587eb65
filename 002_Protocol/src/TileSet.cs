/*
 * Component holding an array of prefab Transforms, empty by default.
 */
using UnityEngine;

public class TileSet : MonoBehaviour
{
    public Transform[] prefabs = new Transform[0];
}
