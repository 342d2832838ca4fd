/*
 * Cycles this object's renderer through the ControlPanels materials, switching every Cycle seconds
 * either in list order or at random, and does nothing while the array is empty.
 */
using UnityEngine;

public class AnimatePanel : MonoBehaviour 
{
    public Material[] ControlPanels;
    public bool RandomCycle;
    public float Cycle = 5.0f;
    private float Timer;
    private int Current;

	// Use this for initialization
	void Start() 
    {
	}
	
	// Update is called once per frame
	void Update() 
    {
        if (ControlPanels.Length > 0)
        {
            Timer += Time.deltaTime;
            // Timer restarts at zero after each switch, so with Cycle 5 a new material shows about
            // every 5 seconds; a random pick may repeat the current one.
            if (Timer > Cycle)
            {
                Timer = 0;
                if (RandomCycle)
                    Current = Random.Range(0, ControlPanels.Length);
                else
                    Current++;
                if (Current >= ControlPanels.Length)
                    Current = 0;

                GetComponent<Renderer>().material = ControlPanels[Current];
            }
        }
	}
}
