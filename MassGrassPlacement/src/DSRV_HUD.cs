/*
 * Drives three rotatable GUI gauges from the singleton DSRV_Controller and a sibling NTPManager.
 * Start resolves each gauge's RotatableGuiItem, and Update refreshes only the gauges that
 * resolved, and only while a controller instance exists. Each gauge eases toward its target with
 * Vector2.MoveTowards. The Offset fields are scratch values that each gauge overwrites in turn, so
 * after a frame they hold the last gauge's values.
 */
using UnityEngine;

public class DSRV_HUD : MonoBehaviour
{
    public GameObject   ATT;
    public GameObject   NTP;
    public GameObject   VSI;

    /// <summary>
    /// Largest change in relativePosition each gauge may make per frame; it is not scaled by
    /// Time.deltaTime, so easing runs faster at higher frame rates.
    /// </summary>
    public float        ATTLerp = 1.0f;
    public float        NTPLerp = 1.0f;
    public float        VSILerp = 1.0f;
    public float        OffsetAngle;
    public float        OffsetX;
    public float        OffsetY;
    public float        OffsetV;

    public float        Scale                   = 2f;

    NTPManager          NTPMgr;
    RotatableGuiItem    RGI_ATT;
    RotatableGuiItem    RGI_NTP;
    RotatableGuiItem    RGI_VSI;

    // Use this for initialization
    void Start()
    {
        // UpdateNTP reads this without a null check, so an NTPManager must sit on the same
        // GameObject whenever an NTP control is assigned.
        NTPMgr = GetComponent<NTPManager>();

        if (ATT)
            RGI_ATT = ATT.GetComponent<RotatableGuiItem>();
        else
            Debug.Log("/nDSRV_HUD - No ATT Control Specified!");

        if (NTP)
            RGI_NTP = NTP.GetComponent<RotatableGuiItem>();
        else
            Debug.Log("/nDSRV_HUD - No NTP Control Specified!");

        if (VSI)
            RGI_VSI = VSI.GetComponent<RotatableGuiItem>();
        else
            Debug.Log("/nDSRV_HUD - No VSI Control Specified!");
    }

    // Update is called once per frame
    void Update()
    {
        if (DSRV_Controller.Instance)
        {
            if (RGI_ATT)
                UpdateATT();

            if (RGI_NTP)
                UpdateNTP();

            if (RGI_VSI)
                UpdateVSI();
        }
    }

    // ----------------------------------------------------------------------------
    // ATTITUDE GAUGE
    // ----------------------------------------------------------------------------

    void UpdateATT()
    {
        OffsetAngle = -DSRV_Controller.Instance.transform.eulerAngles.z;

        // Turns the 0–360 pitch angle into a signed one: 350 becomes -10, 30 stays 30, and exactly
        // 0 or 180 give 0.
        if (DSRV_Controller.Instance.transform.eulerAngles.x > 180f && DSRV_Controller.Instance.transform.eulerAngles.x < 360f)
            OffsetY = -(360f - DSRV_Controller.Instance.transform.eulerAngles.x);
        else if (DSRV_Controller.Instance.transform.eulerAngles.x > 0f && DSRV_Controller.Instance.transform.eulerAngles.x < 180f)
            OffsetY = DSRV_Controller.Instance.transform.eulerAngles.x;
        else
            OffsetY = 0f;

        OffsetY /= 90f;
        // Maps ±90° onto half the screen height: 30° on a 1080-pixel screen gives 30 / 90 × 540 =
        // 180.
        OffsetY *= Screen.height/2f;
        OffsetX = DSRV_Controller.Instance.ControlInputs.Yaw;
        // texture.width is an int, so width / 2 truncates; a 255-wide texture gives 127, and full
        // yaw input moves the gauge that far.
        OffsetX *= RGI_ATT.texture.width/2;

        RGI_ATT.angle = OffsetAngle;
        RGI_ATT.relativePosition = Vector2.MoveTowards(RGI_ATT.relativePosition, new Vector2(OffsetX, OffsetY), ATTLerp);
    }

    // ----------------------------------------------------------------------------
    // NODE TO POINT GAUGE
    // ----------------------------------------------------------------------------

    void UpdateNTP()
    {
        OffsetX = NTPMgr.RelativeBearing;
        OffsetY = Mathf.Clamp(NTPMgr.Elevation, -360f, 360f);
        RGI_NTP.relativePosition = Vector2.MoveTowards(RGI_NTP.relativePosition, new Vector2(OffsetX * Scale, -OffsetY * Scale), NTPLerp);
    }

    // ----------------------------------------------------------------------------
    // VERTICAL SPEED INDICATOR
    // ----------------------------------------------------------------------------

    void UpdateVSI()
    {
        OffsetV = DSRV_Controller.Instance.Status.VSI * 1000f;

        RGI_VSI.angle = 0f;
        RGI_VSI.relativePosition = Vector2.MoveTowards(RGI_VSI.relativePosition, new Vector2(0f, OffsetV), VSILerp);
    }
}
