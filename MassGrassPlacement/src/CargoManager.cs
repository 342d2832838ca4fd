using UnityEngine;

/// <summary>
/// Start and Update are empty, so this component changes nothing.
/// </summary>
public class CargoManager : MonoBehaviour 
{


	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
