/*
 * Rotates a control-surface fin from the DSRV_Controller's yaw, pitch and roll inputs. It eases
 * each input toward input × ScalFactor degrees, adds pitch and roll together on local X, and puts
 * yaw on Y, all relative to the pose captured in Start.
 */
using UnityEngine;

public class FinController : MonoBehaviour
{
    public bool DoYaw = true;
    public bool DoPitch = true;
    public bool DoRoll = true;
    public float ScalFactor = 90.0f;

    public Vector3 BaseValues = new Vector3(0f, 0f, 0f);

    public float Yaw;
    public float Pitch;
    public float Roll;

    public bool InvertYaw;
    public bool InvertPitch;
    public bool InvertRoll;

    float sYaw;
    float sPitch;
    float sRoll;
    float BaseX;
    float BaseZ;

    // Use this for initialization
    void Start()
    {
        // Overwrites any inspector BaseValues with the fin's starting local rotation.
        BaseValues = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, transform.localEulerAngles.z);
    }

    // Update is called once per frame
    void Update()
    {
        if (DSRV_Controller.Instance)
        {
            Yaw = DSRV_Controller.Instance.ControlInputs.Yaw;
            Pitch = DSRV_Controller.Instance.ControlInputs.Pitch;
            Roll = DSRV_Controller.Instance.ControlInputs.Roll;
        }

        // Inverting only when the controller exists stops the kept value from flipping sign every
        // frame when inputs are not refreshed.
        if (InvertYaw && DSRV_Controller.Instance)
            Yaw = -Yaw;

        if (InvertPitch && DSRV_Controller.Instance)
            Pitch = -Pitch;

        if (InvertRoll && DSRV_Controller.Instance)
            Roll = -Roll;

        if (DoYaw)
            sYaw = Mathf.LerpAngle(sYaw, Yaw * ScalFactor, Time.deltaTime);
        else
            sYaw = 0f;

        if (DoPitch)
            sPitch = Mathf.LerpAngle(sPitch, Pitch * ScalFactor, Time.deltaTime);
        else
            sPitch = 0f;

        if (DoRoll)
            sRoll = Mathf.LerpAngle(sRoll, Roll * ScalFactor, Time.deltaTime);
        else
            sRoll = 0f;

        // Pitch 0.5 and roll -0.2 with ScalFactor 90 drive X toward 45 + (-18) = 27 degrees.
        BaseX = sPitch + sRoll;
        BaseZ = 0f;

        transform.localEulerAngles = new Vector3(BaseValues.x + BaseX, BaseValues.y + sYaw, BaseValues.z + BaseZ);
    }
}
