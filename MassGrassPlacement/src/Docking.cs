/*
 * Detects when a tagged player object comes within DockRange of this transform and tells
 * DSRV_Controller to dock to this GameObject; Undock pauses detection for five seconds.
 */
using UnityEngine;

public class Docking : MonoBehaviour
{
    public string StationName;
    
    public string FindTag;
    public GameObject Player;
    public Vector3 Offset;
    public float Range;
    [Range(0f, 1f)]
    public float DockRange = 0.01f;
    public bool IsDocked;
    public float UndockTime;

	// Use this for initialization
	void Start()
    {
        Player = GameObject.FindWithTag(FindTag);
        
        // An empty name falls back to the parent's trimmed name, so the object needs a parent in
        // that case.
        if (StationName.Length == 0)
            StationName = transform.gameObject.transform.parent.name.Trim();
	}
	
	// Update is called once per frame
	void Update()
    {
        if (Player)
        {
            if (Time.realtimeSinceStartup > UndockTime)
            {
                Range = Mathf.Abs(Vector3.Distance((Player.transform.position + Offset), transform.position));
                IsDocked = Range <= DockRange ? true : false;

                if (IsDocked && DSRV_Controller.Instance)
                    DSRV_Controller.Instance.DockingControl(true, this.gameObject);
            }
        }
    }

    public void Undock()
    {
        // realtimeSinceStartup ignores Time.timeScale, so this cooldown runs even while the game
        // is paused.
        UndockTime = Time.realtimeSinceStartup + 5f;
    }
}
