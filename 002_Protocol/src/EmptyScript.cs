using UnityEngine;

/// <summary>
/// A behaviour with no logic, usable where a component is needed only as a marker or placeholder.
/// </summary>
public class EmptyScript :MonoBehaviour
{
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
