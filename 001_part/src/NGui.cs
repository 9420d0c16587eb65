using UnityEngine;

/// <summary>
/// Unity still calls the empty Start and Update while this component is enabled.
/// </summary>
public class NGui : MonoBehaviour 
{
	// Use this for initialization
	public void Start () 
	{
	}
	
	// Update is called once per frame
	public void Update () 
	{
	}

}
