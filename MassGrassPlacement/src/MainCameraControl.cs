/*
 * Each frame, enables exactly one of two camera scripts on this object based on ControlMode:
 * TPAvoidanceCamera when it is false, MouseOrbitImproved when it is true.
 */
using UnityEngine;

public class MainCameraControl : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so it is null for other scripts before then.
    /// </summary>
    public static MainCameraControl Instance;

    public enum ControlTypes { Follow, Orbit };

    public bool ControlMode;

    /// <summary>
    /// Both are looked up in Start on this same GameObject; Update uses them without a null check.
    /// </summary>
    TPAvoidanceCamera TPA;
    MouseOrbitImproved MOI;
    ControlTypes CM;

    void Start()
    {
        Instance = this;

        TPA = transform.GetComponent<TPAvoidanceCamera>();

        MOI = transform.GetComponent<MouseOrbitImproved>();
    }

    // Update is called once per frame
    void Update()
    {
        //  Swap between control modes

        if(ControlMode)
        {
            CM = ControlTypes.Orbit;
        }
        else
        {
            CM = ControlTypes.Follow;
        }

        switch (CM)
        {
            case ControlTypes.Follow:

                TPA.enabled = true;
                MOI.enabled = false;

                break;
            case ControlTypes.Orbit:

                TPA.enabled = false;
                MOI.enabled = true;

                break;
        }
    }
}
