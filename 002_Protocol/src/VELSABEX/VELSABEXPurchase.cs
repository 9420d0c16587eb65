using UnityEngine;

namespace VELSABEX
{
public class PGS : MonoBehaviour
{
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}
}
public class VELSABEXPurchase : MonoBehaviour
{
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}
}
}
