using UnityEngine;

/// <summary>
/// Both Unity callbacks are empty, so this component currently does nothing per frame.
/// </summary>
public class InputMgr : MonoBehaviour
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
