/*
 * Drives the vehicle's text HUD each frame: it reads hotkeys, works out depth, height above
 * terrain and heading from the player object, applies the layout for the current scene mode, then
 * writes instrument readouts taken from the controller, score, target, current and radar
 * singletons. Two timed message slots share parallel arrays. Slot 0 shows on the help text object
 * and slot 1 on the keyboard text object; SetMessage fills a slot and UpdateMessages fades and
 * clears it. Start must run first, because it publishes the static Instance, finds the HUD objects
 * by name and seeds the displays, and later calls rely on those lookups. Readouts are refreshed
 * only while the controller instance exists.
 */
using UnityEngine;
using VacuumShaders;
using Vectrosity;
using UnityEngine.SceneManagement;

public class GUI_Driver : MonoBehaviour
{
    // -  Public class variables  - //
    public enum SceneModes                      // Our different scene modes...
    {
        Menu,
        Play,
        Dead,
        Startup
    }
    /// <summary>
    /// Last mode whose layout SetGuiMode applied. Because it starts as Startup, the first
    /// SetGuiMode call with any other CurrentMode applies that mode's layout.
    /// </summary>
    public SceneModes GUIMode = SceneModes.Startup;
    /// <summary>
    /// Chooses the unit for the height readouts. Feet converts the meter values read from the
    /// scene; Meters shows them unchanged.
    /// </summary>
    public enum AltModes                        // Our different alternative modes...
    {
        Feet,
        Meters
    }
    /// <summary>
    /// GetMsgColor maps each mode to a slot in MsgColors, and that slot order is not the order
    /// declared here.
    /// </summary>
    public enum MsgModes                        // Our different message types...
    {
        Note,
        Menu,
        Attention,
        Caution,
        Warning
    }
    /// <summary>
    /// Start overwrites every field with a scene lookup of the same name, so inspector assignments
    /// are replaced.
    /// </summary>
    [System.Serializable]
    public class GuiObject                      // Main GUI elements...
    {
        public GameObject GUI_ALT;          // Altitude (Depth)
        public GameObject GUI_ATM;          // Vehicle atmosphere
        public GameObject GUI_CAM;          // Main Scene camera position
        public GameObject GUI_CUR;          // Course
        public GameObject GUI_DPT;          // Bouyancy (Depth + Attitude)
        public GameObject GUI_HAT;          // Attitude (Height Above Terrain)
        public GameObject GUI_HDG;          // DSRV lateral heading
        public GameObject GUI_HLP;          // Inline Help Text
        public GameObject GUI_HUD;          // Heads Up Display camera
        public GameObject GUI_IN1;          // Indicators...
        public GameObject GUI_IN2;
        public GameObject GUI_IN3;
        public GameObject GUI_IN4;
        public GameObject GUI_IN5;
        public GameObject GUI_KBD;           // Keyboard feedback
        public GameObject GUI_NTP;          // Report info on GPS targets, NTPs & NRPs
        public GameObject GUI_POS;          // Lat/Lon position
        public GameObject GUI_RNG;          // Radar Scale Range Display
        public GameObject GUI_SCR;          // Score
        public GameObject GUI_TMR;          // Main time clock
        public GameObject GUI_VER;          // Main Version GameObject
    }
    public GuiObject GuiObjects;
    public GameObject Target;               // Current GPS Target
    public TextAsset KeyCommands;           // Display key command assignments (hotkeys)
    /// <summary>
    /// Assigned in Start, so it stays null for other scripts until this component's Start has run.
    /// </summary>
    public static GUI_Driver Instance = null;
    /// <summary>
    /// Prefixes each hotkey debug log with a newline.
    /// </summary>
    private static string  hr = "\n";
    /// <summary>
    /// Needs at least five colors for GetMsgColor. UpdateGUIs also indexes 0, 1 and 2 directly for
    /// the normal, caution and warning instrument states.
    /// </summary>
    public Color[]         MsgColors;       // Message colors
    public float           Player_ALT;      // Player vehicle Altitude (Feet | Meters)
    public float           Player_HAT;      // Player vehicle (Feet | Meters) above terrain
    public float           Player_HDG;      // Player vehicle lateral heading / angle
    public GameObject      PlayerObject;    // Player vehicle
    public SceneModes      CurrentMode;     // Main game mode
    public AltModes        AltMode;         // Current Unit..?
    public string          Title;           // "DSRV Reworked" - GUI_Text name...
    public string          Version;         // "1.0 Alpha" - GUI_Texr name...

    // -  Private class variables  - //
    private CursorLockMode LockModes;
    private string         MsgTemp  = string.Empty;
    private string         TempStart = string.Empty;
    /// <summary>
    /// Unit suffix shared by the three height readouts, rebuilt at the start of each UpdateGUIs.
    /// </summary>
    private string         TempEnd = string.Empty;
    /// <summary>
    /// The five Msg arrays are parallel and indexed by message slot: 0 for the help text object, 1
    /// for the keyboard text object.
    /// </summary>
    private string[]       MsgText;         // HUD messages...
    private float[]        MsgTime;         // Message Duration
    private float[]        MsgTimer;        // Message Timer
    private float[]        MsgAlpha;        // Message Fade
    private Color[]        MsgColor;        // Message color
    private string         HelpMsg  = string.Empty;
    /// <summary>
    /// Battery alert stage: 0 before any alert, 1 after the caution alert, 2 after the warning
    /// alert. Each alert fires only once.
    /// </summary>
    private int            BatWarn  ;       // Battery Charge Warnings



	/// <summary>
	/// Sizes the message arrays before any Start runs, so SetMessage and UpdateMessages can use
	/// slots 0 and 1 from the first frame. Any other slot index falls outside these arrays.
	/// </summary>
	void Awake()
	{
        MsgText  = new string[2];
        MsgTime  = new float[2];
        MsgTimer = new float[2];
        MsgAlpha = new float[2];
        MsgColor = new Color[2];
	}


	void Start()
    {
        Instance = this;

        // -  Set mouse cursor options  - //
        Cursor.lockState = CursorLockMode.Locked;   // "Confine Here"...
        Cursor.visible = false;                     // Unicorn not visible


        // -  Main HUD and mode indicators  - //
        GuiObjects.GUI_ALT = GameObject.Find("GUI_ALT");
        // Like the lookup above, GameObject.Find returns null for a missing or inactive object,
        // and the lines below dereference each result. Every named object must therefore be active
        // in the scene when Start runs.
        GuiObjects.GUI_ATM = GameObject.Find("GUI_ATM");
        GuiObjects.GUI_CAM = GameObject.Find("GUI_CAM");
        GuiObjects.GUI_CUR = GameObject.Find("GUI_CUR");
        GuiObjects.GUI_DPT = GameObject.Find("GUI_DPT");
        GuiObjects.GUI_HAT = GameObject.Find("GUI_HAT");
        GuiObjects.GUI_HDG = GameObject.Find("GUI_HDG");
        GuiObjects.GUI_HLP = GameObject.Find("GUI_HLP");
        GuiObjects.GUI_HUD = GameObject.Find("GUI_HUD");
        GuiObjects.GUI_IN1 = GameObject.Find("GUI_IN1");
        GuiObjects.GUI_IN2 = GameObject.Find("GUI_IN2");
        GuiObjects.GUI_IN3 = GameObject.Find("GUI_IN3");
        GuiObjects.GUI_IN4 = GameObject.Find("GUI_IN4");
        GuiObjects.GUI_IN5 = GameObject.Find("GUI_IN5");
        GuiObjects.GUI_KBD = GameObject.Find("GUI_KBD");
        GuiObjects.GUI_NTP = GameObject.Find("GUI_NTP");
        GuiObjects.GUI_POS = GameObject.Find("GUI_POS");
        GuiObjects.GUI_SCR = GameObject.Find("GUI_SCR");
        GuiObjects.GUI_RNG = GameObject.Find("GUI_RNG");
        GuiObjects.GUI_TMR = GameObject.Find("GUI_TMR");
        GuiObjects.GUI_VER = GameObject.Find("GUI_VER");


        // -  Initialize HUD displays  - //
        GuiObjects.GUI_ALT.GetComponent<GUIText>().text = "*";
        // Puts a placeholder in the readouts so nothing stale shows before the first UpdateGUIs.
        // The HUD, keyboard and version objects are set separately.
        GuiObjects.GUI_ATM.GetComponent<GUIText>().text = "*";
        GuiObjects.GUI_CAM.GetComponent<GUIText>().text = "*";
        GuiObjects.GUI_CUR.GetComponent<GUIText>().text = "*";
        GuiObjects.GUI_DPT.GetComponent<GUIText>().text = "*";
        GuiObjects.GUI_HAT.GetComponent<GUIText>().text = "*";
        GuiObjects.GUI_HDG.GetComponent<GUIText>().text = "*";
        GuiObjects.GUI_HLP.GetComponent<GUIText>().text = "*";
        GuiObjects.GUI_IN1.GetComponent<GUIText>().text = "*";
        GuiObjects.GUI_IN2.GetComponent<GUIText>().text = "*";
        GuiObjects.GUI_IN3.GetComponent<GUIText>().text = "*";
        GuiObjects.GUI_IN4.GetComponent<GUIText>().text = "*";
        GuiObjects.GUI_IN5.GetComponent<GUIText>().text = "*";
        GuiObjects.GUI_NTP.GetComponent<GUIText>().text = "*";
        GuiObjects.GUI_POS.GetComponent<GUIText>().text = "*";
        GuiObjects.GUI_RNG.GetComponent<GUIText>().text = "*";
        GuiObjects.GUI_SCR.GetComponent<GUIText>().text = "*";
        GuiObjects.GUI_TMR.GetComponent<GUIText>().text = "*";

        // -  Get help messages  - //
        HelpMsg = KeyCommands.text;
        // KeyCommands must be assigned, since its text becomes the help list shown in slot 1. The
        // keyboard line starts empty until that message arrives.
        GuiObjects.GUI_KBD.GetComponent<GUIText>().text = string.Empty;

        // -  Version HUD element  - //
        GuiObjects.GUI_VER.GetComponent<GUIText>().text = "'" + Title + "' Version " + Version + " ~ Copyright © 2014-2018 'SelteRel' Technologies";

        // -  Write a notice and help message  - //
        SetGuiMode();
        // The mode layout is applied first because a mode change rewrites the help text and would
        // otherwise replace this notice. Slot 0 then holds the caution for 5 s and slot 1 the help
        // list for 20 s.
        SetMessage(MsgModes.Caution, ">>> Teathers Released - Clear to Dive <<<", 5.0f, 0);
        SetMessage(MsgModes.Menu, HelpMsg, 20.0f, 1);
    }


	/// <summary>
	/// Per-frame order: hotkeys, then fresh player data, then layout, then readouts, then the fade
	/// of both message slots. Both slots fade even when readouts are skipped.
	/// </summary>
	void Update()
	{
        ProcessInputs();
        UpdatePlayerData();
        SetGuiMode();

        // Unity's object truth test, so every readout that reads the controller is skipped while
        // its instance is missing or destroyed.
        if ((DSRV_Controller.Instance))
        {
            UpdateGUIs();
        }

        UpdateMessages(0);
        UpdateMessages(1);
	}


    /// <summary>
    /// Requires PlayerObject to be assigned. World y is treated as meters; in Feet mode it is
    /// scaled, e.g. y = -30 gives about -98.4.
    /// </summary>
    private void UpdatePlayerData()
    {
        // -  Calculate data for elevation  - //
        if (AltMode == AltModes.Feet)
        {
            Player_ALT = Helper.M2F(PlayerObject.transform.position.y);
        }
        else
        {
            Player_ALT = (PlayerObject.transform.position.y);
        }


        // -  Use a Ray to determine HAT (Height Above Terrain)  - //
        RaycastHit hit;
        // Bit mask for layer 8 only, so the downward ray ignores all other layers.
        int TerrainMask = 1 << 8;

        // On a miss, such as no terrain below the vehicle, Player_HAT keeps its previous value.
        if (Physics.Raycast(PlayerObject.transform.position, -Vector3.up, out hit, float.PositiveInfinity, TerrainMask))
        {
            if (AltMode == AltModes.Feet)
            {
                Player_HAT = Helper.M2F(hit.distance);
            }
            else
            {
                Player_HAT = hit.distance;
            }
        }


        // Angles within ±360 pass the wrap loop unchanged and are then clamped to the 0 to 359.9
        // range.
        Player_HDG = Helper.ClampAngle(PlayerObject.transform.eulerAngles.y, 0.0f, 359.9f, 360.0f);
    }


    /// <summary>
    /// GetKeyUp is true only on the frame a key is released, so each press acts once.
    /// </summary>
    private void ProcessInputs()
    {
        if (Input.GetKeyUp(KeyCode.F1))
        {
            // A zero timer marks slot 1 as idle, and F1 then shows the help for 10 s. While the
            // help is showing, the timer is cut to one frame's time so UpdateMessages(1) later
            // this same frame runs it out and clears the text.
            if (MsgTimer[1] == 0.0f)
            {
                SetMessage(MsgModes.Menu, HelpMsg, 10.0f, 1);
            }
            else
            {
                MsgTimer[1] = Time.deltaTime;
            }

            Debug.Log(hr + "KeyUp - F1:  Help Toggled!");
        }


        if (Input.GetKeyUp(KeyCode.F3))
        {
            Screen.fullScreen = !Screen.fullScreen;
            Debug.Log(hr + "KeyUp - F3:  Toggled Full Screen!");
        }

        if (Input.GetKeyUp(KeyCode.F4))
        {
            // SetGuiMode never touches GUI_HUD, so this on/off state survives mode changes.
            GuiObjects.GUI_HUD.SetActive(!GuiObjects.GUI_HUD.activeSelf);
            Debug.Log(hr + "KeyUp - F4:  Toggled HUD!");
        }

        if (Input.GetKeyUp(KeyCode.R))
        {
            // -  Start Game  - //
            SceneManager.LoadScene("DSRV Main");
            // Reloading the scene restarts this component, so its Start sequence and startup
            // messages run again.
            Debug.Log(hr + "KeyUp - R:  Scene Reloaded!");
        }
    }


    /// <summary>
    /// Mode to slot: Note 0, Caution 1, Warning 2, Menu 3, Attention 4. A value outside the enum
    /// falls through to white.
    /// </summary>
    public Color GetMsgColor(MsgModes Mode)
    {
        switch(Mode)
        {
            case MsgModes.Note:
                return (MsgColors[0]);

            case MsgModes.Caution:
                return (MsgColors[1]);

            case MsgModes.Warning:
                return (MsgColors[2]);

            case MsgModes.Menu:
                return (MsgColors[3]);

            case MsgModes.Attention:
                return (MsgColors[4]);
        }


        return Color.white;
    }


    /// <summary>
    /// LNG is the east/west (x) value and LAT the north/south (z) value; LAT is shown first, as in
    /// the live position readout.
    /// </summary>
    public void ReportCrashSite(float LNG, float LAT)
    {
        string TempStr1 = string.Empty;
        string TempStr2 = string.Empty;


        // Uses the same hemisphere letters and degree scaling as the live POS readout, but applies
        // them to the given coordinates instead of the player's position.
        TempStr2 = Helper.LatLngNSEW(false, LNG);
        TempStr1 = Helper.LatLngNSEW(true, LAT);

        string TempMsg = string.Format(">>> Crash Reported: {0} {1:00.00}° / {2} {3:00.00}° <<<",
            TempStr1, Helper.LatLngPosition(LAT), TempStr2, Helper.LatLngPosition(LNG));

        // Uses slot 0, so it replaces any notice already showing and restarts that slot's timer at
        // 5 s.
        SetMessage(MsgModes.Attention, TempMsg, 5.0f, 0);
    }


    /// <summary>
    /// ID 0 writes to the help text object and any other ID to the keyboard object, but the arrays
    /// hold only slots 0 and 1. Duration seeds both the stored length and the countdown that
    /// UpdateMessages uses to fade the text.
    /// </summary>
    public void SetMessage(MsgModes Mode, string Message, float Duration, int ID = 0)
    {
        if (ID == 0)
        {
            GuiObjects.GUI_HLP.GetComponent<GUIText>().color = GetMsgColor (Mode);
            GuiObjects.GUI_HLP.GetComponent<GUIText>().text = Message;
        }
        else
        {
            GuiObjects.GUI_KBD.GetComponent<GUIText>().color = GetMsgColor (Mode);
            GuiObjects.GUI_KBD.GetComponent<GUIText>().text = Message;
        }

        MsgText[ID] = Message;
        MsgTime[ID] = Duration;
        MsgTimer[ID] = Duration;
    }


    /// <summary>
    /// Counts the slot down by frame time. Alpha is set to the remaining seconds, so it drops below
    /// 1 only in the last second, e.g. 0.25 s left gives alpha 0.25.
    /// </summary>
    private void UpdateMessages(int ID)
    {
        if (MsgTimer[ID] > 0.0f)
        {
            MsgTimer[ID] -= Time.deltaTime;

            if (ID == 0)
            {
                MsgColor[ID] = GuiObjects.GUI_HLP.GetComponent<GUIText>().color;
                MsgAlpha[ID] = MsgTimer[ID] / 1.0f;
                MsgColor[ID].a = MsgAlpha[ID];
                GuiObjects.GUI_HLP.GetComponent<GUIText>().color = MsgColor[ID];

                // When the countdown passes zero, the text is blanked and the timer reset to 0,
                // the idle value the F1 toggle checks. The faded alpha stays in the text color
                // until the next SetMessage sets a fresh color.
                if (MsgTimer[ID] <= 0.0f && !string.IsNullOrEmpty(GuiObjects.GUI_HLP.GetComponent<GUIText>().text))
                {
                    MsgText[ID] = string.Empty;
                    MsgTime[ID] = 0.0f;
                    MsgTimer[ID] = 0.0f;
                    MsgAlpha[ID] = 1.0f;
                    GuiObjects.GUI_HLP.GetComponent<GUIText>().text = MsgText[ID];
                }
            }
            else
            {
                MsgColor[ID] = GuiObjects.GUI_KBD.GetComponent<GUIText>().color;
                MsgAlpha[ID] = MsgTimer[ID] / 1.0f;
                MsgColor[ID].a = MsgAlpha[ID];
                GuiObjects.GUI_KBD.GetComponent<GUIText>().color = MsgColor[ID];

                if (MsgTimer[ID] <= 0.0f && !string.IsNullOrEmpty(GuiObjects.GUI_KBD.GetComponent<GUIText>().text))
                {
                    MsgText[ID] = string.Empty;
                    MsgTime[ID] = 0.0f;
                    MsgTimer[ID] = 0.0f;
                    MsgAlpha[ID] = 1.0f;
                    GuiObjects.GUI_KBD.GetComponent<GUIText>().text = MsgText[ID];
                }
            }
        }
    }


    /// <summary>
    /// Acts only when CurrentMode differs from the last applied GUIMode, so calling it every frame
    /// changes nothing until CurrentMode changes.
    /// </summary>
    public void SetGuiMode()
    {
        if (CurrentMode != GUIMode)
        {
            GUIMode = CurrentMode;

            switch (CurrentMode)
            {
                // Menu frees the cursor. It hides the help and keyboard lines, the height and
                // depth-sum readouts, and indicators 1 to 3, then labels the now-hidden help line.
                case SceneModes.Menu: 
                {
                    Cursor.lockState = CursorLockMode.None;
                    Cursor.visible = true;

                    GuiObjects.GUI_ALT.SetActive (true);
                    GuiObjects.GUI_CUR.SetActive(true);
                    GuiObjects.GUI_DPT.SetActive(false);
                    GuiObjects.GUI_HAT.SetActive(false);
                    GuiObjects.GUI_HDG.SetActive(true);
                    GuiObjects.GUI_HLP.SetActive(false);
                    GuiObjects.GUI_IN1.SetActive(false);
                    GuiObjects.GUI_IN2.SetActive(false);
                    GuiObjects.GUI_IN3.SetActive(false);
                    GuiObjects.GUI_IN4.SetActive(true);
                    GuiObjects.GUI_IN5.SetActive(true);
                    GuiObjects.GUI_KBD.SetActive(false);
                    GuiObjects.GUI_NTP.SetActive(true);
                    GuiObjects.GUI_POS.SetActive(true);
                    GuiObjects.GUI_TMR.SetActive(true);
                    GuiObjects.GUI_VER.SetActive(true);
                    GuiObjects.GUI_HLP.GetComponent<GUIText>().text = "MAIN MENU";
                    break;
                }

                // Dead and Startup only replace the help text. Cursor state and which objects are
                // active stay as the previous mode left them.
                case SceneModes.Dead:
                {
                    GuiObjects.GUI_HLP.GetComponent<GUIText>().text = "MISSION TERMINATED";
                    break;
                }

                // Play locks and hides the cursor and shows every readout it lists except GUI_DPT.
                // GUI_ATM, GUI_SCR and GUI_RNG are left as they were.
                case SceneModes.Play:
                {
                    Cursor.lockState = CursorLockMode.Locked;
                    Cursor.visible = false;

                    GuiObjects.GUI_ALT.SetActive (true);
                    GuiObjects.GUI_CUR.SetActive(true);
                    GuiObjects.GUI_DPT.SetActive(false);
                    GuiObjects.GUI_HAT.SetActive(true);
                    GuiObjects.GUI_HDG.SetActive(true);
                    GuiObjects.GUI_HLP.SetActive(true);
                    GuiObjects.GUI_IN1.SetActive(true);
                    GuiObjects.GUI_IN2.SetActive(true);
                    GuiObjects.GUI_IN3.SetActive(true);
                    GuiObjects.GUI_IN4.SetActive(true);
                    GuiObjects.GUI_IN5.SetActive(true);
                    GuiObjects.GUI_KBD.SetActive(true);
                    GuiObjects.GUI_NTP.SetActive(true);
                    GuiObjects.GUI_POS.SetActive(true);
                    GuiObjects.GUI_TMR.SetActive(true);
                    GuiObjects.GUI_VER.SetActive(true);
                    GUIMode = CurrentMode;

                    // Clearing the help line here also wipes any slot 0 message when Play is
                    // entered.
                    GuiObjects.GUI_HLP.GetComponent<GUIText>().text = string.Empty;
                    break;
                }

                case SceneModes.Startup:
                {
                    GuiObjects.GUI_HLP.GetComponent<GUIText>().text = string.Empty;
                    break;
                }
            }
        }
    }


    /// <summary>
    /// Each block checks its own HUD object, so a destroyed object only skips its readout. The
    /// controller, ScoreBoard, NTPManager, Currents and RadarSystem instances are dereferenced
    /// without checks.
    /// </summary>
    private void UpdateGUIs()
    {
        // -  Display Height Above Terrain (AGL)  - //
        if (AltMode == AltModes.Feet)
        {
            // Feet gets a prime mark, e.g. 12.5'; Meters gets a spaced M.
            TempEnd = "'";
        }
        else
        {
            TempEnd = " M";
        }

        if ((GuiObjects.GUI_ALT))
        {
            // The DPT label shows the size of the vertical position, ALT the height above terrain,
            // and BTY their sum. For example, y = -120 with 30 above ground reads DPT 120.0, ALT
            // 30.0 and BTY 150.0.
            GuiObjects.GUI_ALT.GetComponent<GUIText>().text = string.Format("DPT: {0:0.0}{1}",
                Mathf.Abs (Player_ALT), TempEnd);
        }
        if ((GuiObjects.GUI_HAT))
        {
            GuiObjects.GUI_HAT.GetComponent<GUIText>().text = string.Format("ALT: {0:0.0}{1}",
                Mathf.Abs (Player_HAT), TempEnd);
        }
        if ((GuiObjects.GUI_DPT))
        {
            GuiObjects.GUI_DPT.GetComponent<GUIText>().text = string.Format("BTY: {0:0.0}{1}",
                Mathf.Abs (Player_ALT) + Mathf.Abs (Player_HAT), TempEnd);
        }
        if ((GuiObjects.GUI_ATM))
        {
            GuiObjects.GUI_ATM.GetComponent<GUIText>().text = string.Format("ATM: {0:0.0}",
                DSRV_Controller.Instance.Status.HullPressure);
        }


        // -  Display Vehicle Heading and Speed  - //
        if ((GuiObjects.GUI_HDG))
        {
            // The 000 format rounds the heading to three whole digits, e.g. 45.6 shows as 046.
            GuiObjects.GUI_HDG.GetComponent<GUIText>().text = string.Format ("{0:000}° @ {1:0.0} KPH", Player_HDG, DSRV_Controller.Instance.Status.Speed);
        }


        // -  Display current position  - //
        if ((GuiObjects.GUI_POS))
        {
            string TempStr1 = string.Empty;
            string TempStr2 = string.Empty;

            // x gives the east/west letter and z the north/south letter. LatLngPosition turns each
            // into degrees, e.g. x = -44.52 reads W 02.00°.
            TempStr2 = Helper.LatLngNSEW(false, PlayerObject.transform.position.x);
            TempStr1 = Helper.LatLngNSEW(true, PlayerObject.transform.position.z);

            GuiObjects.GUI_POS.GetComponent<GUIText>().text = string.Format("POS: {0} {1:00.00}° / {2} {3:00.00}°",
                TempStr1, Helper.LatLngPosition(PlayerObject.transform.position.z),
                TempStr2, Helper.LatLngPosition(PlayerObject.transform.position.x));
        }


        // -  Display Battery Life and Status  - //
        if ((GuiObjects.GUI_IN1))
        {
            string TempStr = string.Empty;

            // While docked, the charging tag follows the percentage.
            if (DSRV_Controller.Instance.Instruments.TogDocked)
            {
                TempStr = (" »CHARG«");
            }

            GuiObjects.GUI_IN1.GetComponent<GUIText>().text = string.Format("BAT: {0:0.0}%{1}",
                DSRV_Controller.Instance.PowerMgmt.BatteryLife, TempStr);

            // Alerts escalate in order: the caution alert fires once when BatWarn is 0, and the
            // warning alert fires only when BatWarn is already 1. The default branch restores the
            // normal color each frame but leaves BatWarn unchanged.
            switch (DSRV_Controller.Instance.PowerMgmt.BatteryMode)
            {
                case DSRV_Controller.BatteryModes.Warning:
                    if (BatWarn == 1)
                    {
                        BatWarn = 2;
                        GuiObjects.GUI_IN1.GetComponent<GUIText>().color = MsgColors[2];
                        SetMessage(MsgModes.Warning, ">>> 10% Batterey Remaining <<<", 3.0f, 0);
                    }
                    break;

                case DSRV_Controller.BatteryModes.Caution:
                    if (BatWarn == 0)
                    {
                        BatWarn = 1;
                        GuiObjects.GUI_IN1.GetComponent<GUIText>().color = MsgColors[1];
                        SetMessage(MsgModes.Caution, ">>> 30% Batterey Remaining <<<", 3.0f, 0);
                    }
                    break;

                default:
                    GuiObjects.GUI_IN1.GetComponent<GUIText>().color = MsgColors[0];
                    break;
            }
        }


        // -  Indicate if lights are On or Off  - //
        if ((GuiObjects.GUI_IN2))
        {
            if (DSRV_Controller.Instance.Instruments.TogLights == true)
            {
                GuiObjects.GUI_IN2.GetComponent<GUIText>().color = MsgColors[0];
                GuiObjects.GUI_IN2.GetComponent<GUIText>().text = "LTS: ON";
            }
            else
            {
                GuiObjects.GUI_IN2.GetComponent<GUIText>().color = MsgColors[1];
                GuiObjects.GUI_IN2.GetComponent<GUIText>().text = "LTS: OFF";
            }
        }


        // -  Indicate if Sonar is ON/OFF  - //
        if ((GuiObjects.GUI_IN3))
        {
            if (DSRV_Controller.Instance.Instruments.TogSONAR == true)
            {
                GuiObjects.GUI_IN3.GetComponent<GUIText>().color = MsgColors[0];
                GuiObjects.GUI_IN3.GetComponent<GUIText>().text = "SNR: ON";
            }
            else
            {
                GuiObjects.GUI_IN3.GetComponent<GUIText>().color = MsgColors[1];
                GuiObjects.GUI_IN3.GetComponent<GUIText>().text = "SNR: OFF";
            }
        }


        // -  Display VSI  - //
        if ((GuiObjects.GUI_IN4))
        {
            // Uses a dead band of ±0.003: at or below -0.003 the caution color, at or above 0.003
            // the warning color, and between them the normal color.
            if (DSRV_Controller.Instance.Status.VSI <= -0.003f)
            {
                GuiObjects.GUI_IN4.GetComponent<GUIText>().color = MsgColors[1];
            }
            else if (DSRV_Controller.Instance.Status.VSI >= 0.003f)
            {
                GuiObjects.GUI_IN4.GetComponent<GUIText>().color = MsgColors[2];
            }
            else
            {
                GuiObjects.GUI_IN4.GetComponent<GUIText>().color = MsgColors[0];
            }

            // The three-section format always shows a sign: 0.0123 shows +0.01, -0.5 shows -0.50,
            // and zero shows +0.00.
            GuiObjects.GUI_IN4.GetComponent<GUIText>().text = string.Format ("BAL: {0:+0.00;-0.00;+0.00}", DSRV_Controller.Instance.Status.VSI);
        }


        // -  Display Score Board  - //
        if ((GuiObjects.GUI_SCR))
        {
            if (ScoreBoard.Instance.GetScore() < 0)
            {
                GuiObjects.GUI_SCR.GetComponent<GUIText>().color = MsgColors[2];
            }
            else
            {
                GuiObjects.GUI_SCR.GetComponent<GUIText>().color = MsgColors[0];
            }

            // c0 is the current culture's currency format with no decimals, so the symbol and
            // grouping depend on the machine's culture.
            GuiObjects.GUI_SCR.GetComponent<GUIText>().text = string.Format("{0:c0} :REV", ScoreBoard.Instance.GetScore());
        }


        // -  Display Mission Time  - //
        if ((GuiObjects.GUI_TMR))
        {
            // Shows hours, minutes and seconds since the scene loaded, e.g. 3725 s reads 01:02:05.
            GuiObjects.GUI_TMR.GetComponent<GUIText>().text = string.Format("{0} :CLK",
                Helper.FormatTime(Time.timeSinceLevelLoad));
        }


        // -  Display N.T.P. target ID/Ident and Range  - //
        if ((GuiObjects.GUI_NTP))
        {
            string TempStr = string.Empty;
            float TempFloat = NTPManager.Instance.Range;

            // Below 500 the range is shown whole in M; at or above 500 it is multiplied by
            // 0.001 and shown with one decimal in KM, e.g. 10000 → 10.0.
            if (TempFloat < 500)
            {
                TempStr = "M";
                GuiObjects.GUI_NTP.GetComponent<GUIText>().text = string.Format("NTP {0}: {1} » {2:0} {3}",
                    NTPManager.Instance.Selected.ToString(), NTPManager.Instance.Ident, TempFloat,
                    TempStr);
            }
            else
            {
                TempFloat = TempFloat * 0.001f;
                TempStr = "KM";
                GuiObjects.GUI_NTP.GetComponent<GUIText>().text = string.Format("NTP {0}: {1} » {2:0.0} {3}",
                    NTPManager.Instance.Selected.ToString(), NTPManager.Instance.Ident, TempFloat,
                    TempStr);
            }
        }


        // -  Display Current Direction and Force  - //
        if ((GuiObjects.GUI_CUR))
        {
            // The current's heading is padded to three digits like the vehicle heading, and its
            // force is shown with one decimal.
            GuiObjects.GUI_CUR.GetComponent<GUIText>().text = string.Format("CUR: {0:000}° {1:0.0} KPH",
                Currents.Instance.DisplayHeading, Currents.Instance.Force);
        }


        // -  Display Radar Ring Range  - //
        if ((GuiObjects.GUI_RNG))
        {
            // The range scale is shown only while sonar is on; otherwise the line is blanked.
            if (DSRV_Controller.Instance.Instruments.TogSONAR)
            {
                GuiObjects.GUI_RNG.GetComponent<GUIText>().text = string.Format("{0} x :RNG",
                    RadarSystem.Instance.Scale);
            }
            else
            {
                GuiObjects.GUI_RNG.GetComponent<GUIText>().text = string.Empty;
            }
        }
    }
}
