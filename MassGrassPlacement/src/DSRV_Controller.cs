/*
 * Flies a player-piloted submersible. Each frame, Update reads stick, keyboard and mouse axes into
 * ControlInputs, then handles cockpit toggles such as hover, ascent or descent, sonar, cameras,
 * lights, ballast and undocking, then drains or recharges the battery. FixedUpdate turns
 * Settings.Buoyancy, ControlInputs and the Currents force into forces on the Rigidbody. The nested
 * serializable groups hold the state that the key handlers, docking, ballast release and physics
 * all share. Feedback goes to GUI_Driver.Instance, sonar range to RadarSystem.Instance, and the
 * public DockingControl latches or frees the craft at a station.
 */
using UnityEngine;

public class DSRV_Controller : MonoBehaviour {

	public static DSRV_Controller Instance;

	/// <summary>
	/// DrainBatterey chooses these from BatteryLife: Warning at or below 10, Caution at or below
	/// 30, otherwise Nominal.
	/// </summary>
	public enum BatteryModes {Nominal, Caution, Warning};
	public enum MsgModes {Note, Attention, Caution, Warning};

	[System.Serializable]
	public class DSRSV_Status {
		/// <summary>
		/// A value of -1 means no camera is active. The C key cycles 0 to Cameras.Length-1 and then
		/// back to -1, and any value of 0 or more adds CameraDrain.
		/// </summary>
		public int CurrentCamera = -1;
		public float HullPressure;
		public float Speed;
		/// <summary>
		/// Always set to BuoyancyNeutral minus Buoyancy, so more lift reads negative: max ascent
		/// gives -0.20 and max descent +0.20.
		/// </summary>
		public float VSI;
		public float Oxygen = 100.0f;
		public float Integrity = 100.0f;
		public string CurrentCameraText;
		public int FlotationRounds = 100;
		public bool EndlessFloats;
		/// <summary>
		/// Seconds the B key has been held; ballast drops once this passes 3.
		/// </summary>
		public float BallastTimer;
	}

	[System.Serializable]
	public class DSRSV_Object {
		public GameObject Lighting;
		public Transform MainThruster;
		public AudioSource BallastWarn;
		public AudioSource BallastRelease;
		public AudioSource Buzzer;
		public AudioSource SwitchClick;
		public AudioSource Docking;
		public AudioSource Undocking;
		public FixedJoint[] Ballasts;
		public GameObject DockingPort;
		public Docking StationControl;
	}

	[System.Serializable]
	public class DSRSV_Setting {
		public Vector3 COM;
		/// <summary>
		/// Upward impulse applied each physics step while below the surface band; Start resets it
		/// to BuoyancyNeutral.
		/// </summary>
		public float Buoyancy = 1.96398f;
		/// <summary>
		/// Step added or removed by each Minus or Plus press.
		/// </summary>
		public float BuoyancyShift = 0.0025f;	// +/-
		public float BuoyancyNeutral = 1.96398f;
		public float SurfaceOffset = 1.5f;
		/// <summary>
		/// Besides scaling forward thrust, FFactor also scales the thruster term of the battery
		/// drain.
		/// </summary>
		public float FFactor = 1.0f;	// Fore/Aft
		public float LFactor = 1.0f;	// Left/Right
		public float YFactor = 1.0f;	// Yaw
		public float PFactor = 1.0f;	// Pitch
		public float RFactor = 1.0f;	// Roll
		public float LaserRange = 15.0f;
		public float SonarRange = 4.0f;
	}

	[System.Serializable]
	public class DSRSV_ControlInput {
		public float ForeAft;	// i.e. Forward/Reverse
		public float PortStb;	// i.e. Left/Right
		public float Yaw;
		public float Pitch;
		public float Roll;
	}

	[System.Serializable]
	public class DSRSV_Camera {
		public string Title;
		public GameObject Camera;
	}

	[System.Serializable]
	public class DSRSV_PowerManagement {
		public BatteryModes BatteryMode;
		/// <summary>
		/// TotalDrain times 3/deltaTime is roughly the charge spent over the next three seconds at
		/// the current frame rate. For example, a drain of 0.002 at deltaTime 0.02 gives 0.3, and
		/// the warning sound starts once BatteryLife falls to 0.3.
		/// </summary>
		public float BatteryWarn;
		public float TotalDrain;
		/// <summary>
		/// When false, BatteryLife is never reduced and BatteryWarn keeps its last value.
		/// </summary>
		public bool LimitedBattery = true;
		public float MaxBattery = 100.0f;
		public float BatteryLife = 100.0f;
		/// <summary>
		/// Added once per frame while docked, not scaled by deltaTime.
		/// </summary>
		public float RechargeRate = 0.01f;
		public float MasterDrain = 0.001f;
		public float ThrusterDrain = 0.001f;
		public float LightsDrain = 0.001f;
		public float SonarDrain = 0.001f;
		public float CameraDrain = 0.001f;
	}

	[System.Serializable]
	public class DSRSV_Instrument {
		/// <summary>
		/// Swaps which joystick axes steer (yaw and pitch) and which ones translate (strafe and
		/// fore/aft).
		/// </summary>
		public bool TogSticks;
		public bool TogDocked;
		public bool TogAscend;
		public bool TogDescend;
		public bool TogHover;
		public float InvertMe = -1.0f;
		public bool TogLights = true;
		public bool TogSONAR = true;
		/// <summary>
		/// True while the ballast is attached. ReleaseBalast clears it, and FixedUpdate then holds
		/// Buoyancy above neutral.
		/// </summary>
		public bool TogBallast = true;
	}

	[System.Serializable]
	public class DSRSV_Message {
		public string MsgText = string.Empty;
		public string MsgTemp = string.Empty;
		public float MsgTime;
		public float MsgTimer;
		public float MsgAlpha;
		public Color MsgColor;
	}

	public Rigidbody DSRV_RB;

	public DSRSV_Status Status;
	public DSRSV_Object Objects;
	public DSRSV_Setting Settings;
	public DSRSV_ControlInput ControlInputs;
	public DSRSV_Camera[] Cameras;
	public DSRSV_PowerManagement PowerMgmt;
	public DSRSV_Instrument Instruments;
	public DSRSV_Message Messages;

	/// <summary>
	/// Previous physics-step position, used to derive Status.Speed.
	/// </summary>
	private Vector3 LastPosition;
	private static string hr = "\n";

	/**************************************************************************/

	private void Awake () {
		// Set in Awake so other scripts can reach the controller from their own Start methods.
		Instance = this;
	}

	/**************************************************************************/

	// Use this for initialization
	private void Start () {
		Instance = this;

		DSRV_RB = GetComponent<Rigidbody>();
		LastPosition = transform.position;

		Settings.Buoyancy = Settings.BuoyancyNeutral;
		// Reset buoyancy before the first physics step, and move the centre of mass to the
		// configured offset.
		transform.GetComponent<Rigidbody>().centerOfMass = Settings.COM;

		// All cameras start inactive, matching CurrentCamera's starting value of -1.
		TurnCamerasOff ();
		PowerMgmt.BatteryMode = BatteryModes.Nominal;
	}

	/**************************************************************************/

	private void TurnCamerasOff () {
		for (int i=0;i<Cameras.Length;i++) {
			// Each Cameras entry must have its Camera assigned.
			Cameras[i].Camera.SetActive(false);
		}
	}

	/**************************************************************************/

	// Update is called once per frame
	private void Update () {
		// Inputs are read first so DrainBatterey charges for this frame's thruster demand.
		GetInputs ();	// Stick inputs
		GetControls (); // Cockpit instrumentation
		DrainBatterey();
	}

	/************************************************************************/

	private void DrainBatterey() {
		// Once the battery hits zero away from a dock, every frame forces lights, sonar, cameras off
		// and drops ballast, so the craft floats up with no power draw. Docked, it recharges.
		if (PowerMgmt.BatteryLife <= 0.0f && Instruments.TogDocked == false) {	// Battery is dead
			// This branch runs every frame while the battery is dead, so the message and the
			// shutdown are reapplied each frame.
			GUI_Driver.Instance.SetMessage (GUI_Driver.MsgModes.Attention, "<<< BATTERY DRAINED - EMERGENCY SURFACE >>>", 3.0f,0);
			PowerMgmt.BatteryLife = 0.0f;
			Instruments.TogLights = false;
			Instruments.TogSONAR = false;
			Instruments.TogBallast = false;
			Objects.Lighting.SetActive(false);
			RadarSystem.Instance.Show = Instruments.TogSONAR;
			TurnCamerasOff ();
			ReleaseBalast ();
		} else {
			// All drain terms are per frame and not scaled by deltaTime.
			PowerMgmt.TotalDrain = PowerMgmt.MasterDrain;	// Base power consumption
			// Example with default rates: all five inputs at 1 gives 0.001 + 5×0.001 = 0.006, and
			// lights plus sonar bring it to 0.008 per frame.
			PowerMgmt.TotalDrain += (Mathf.Abs (ControlInputs.ForeAft) + 
		                      	Mathf.Abs (ControlInputs.PortStb) + 
		                      	Mathf.Abs (ControlInputs.Pitch) + 
		                      	Mathf.Abs (ControlInputs.Yaw) + 
		                        Mathf.Abs (ControlInputs.Roll)) * 
							PowerMgmt.ThrusterDrain * Settings.FFactor;
			if (Instruments.TogLights == true) {
				PowerMgmt.TotalDrain += PowerMgmt.LightsDrain;
			}
			if (Instruments.TogSONAR == true) {
				PowerMgmt.TotalDrain += PowerMgmt.SonarDrain;
			}
			if (Status.CurrentCamera >= 0) {
				PowerMgmt.TotalDrain += PowerMgmt.CameraDrain;
			}
			if (PowerMgmt.LimitedBattery == true) {
				PowerMgmt.BatteryLife -= PowerMgmt.TotalDrain;
				PowerMgmt.BatteryWarn = PowerMgmt.TotalDrain * (3.0f/Time.deltaTime);
			}
			// The clamp only applies while docked, so away from a dock BatteryLife can go below
			// zero for one frame before the dead branch pins it to 0.
			if (Instruments.TogDocked == true) {
				PowerMgmt.BatteryLife += PowerMgmt.RechargeRate;
				PowerMgmt.BatteryLife = Mathf.Clamp (PowerMgmt.BatteryLife, 0.0f, PowerMgmt.MaxBattery);
			}
			// Battery charge level
			if (PowerMgmt.BatteryLife <= PowerMgmt.BatteryWarn && !Objects.BallastWarn.isPlaying) {	
				Objects.BallastWarn.Play();
			}
			// Battery level status indicator modes
			if (PowerMgmt.BatteryLife <= 10.0f) {
				PowerMgmt.BatteryMode = BatteryModes.Warning;
			} else if (PowerMgmt.BatteryLife <= 30.0f) {
				PowerMgmt.BatteryMode = BatteryModes.Caution;
			} else {
				PowerMgmt.BatteryMode = BatteryModes.Nominal;
			}
		}
	}

	/**************************************************************************/

	private void FixedUpdate () {
		// Because this rewrites Buoyancy every physics step, it overrides the ascent, descent and
		// ballast keys once the ballast is gone.
		if (Instruments.TogBallast == false) {	// Ballast released
			Settings.Buoyancy = Settings.BuoyancyNeutral + 1.0f;	// Overcome axial-free damping
		}

		// With SurfaceOffset 1.5, lift applies at y = -2 but not at y = -1, so the craft settles
		// near the surface band.
		if (transform.position.y < -Settings.SurfaceOffset) {	// Well below the waves
			transform.GetComponent<Rigidbody>().AddForce (0.0f, Settings.Buoyancy, 0.0f, ForceMode.Impulse);
		}
		// Local x is strafe and local z is fore/aft. As impulses, these are applied in full every
		// physics step.
		transform.GetComponent<Rigidbody>().AddRelativeForce (ControlInputs.PortStb * Settings.LFactor, 0.0f, ControlInputs.ForeAft * Settings.FFactor, 
		                                        ForceMode.Impulse);
		// Torque axes map x to pitch, y to yaw and z to roll.
		transform.GetComponent<Rigidbody>().AddRelativeTorque (ControlInputs.Pitch * Settings.PFactor, ControlInputs.Yaw * Settings.YFactor, 
		                                         ControlInputs.Roll * Settings.RFactor, ForceMode.Impulse);
		if (Currents.Instance) {
			// The current is optional and uses the default continuous force mode, so it acts much
			// more gently than the impulses above.
			transform.GetComponent<Rigidbody>().AddForce (Currents.Instance.Current);
		}
		// In FixedUpdate, deltaTime is the fixed step, so this is distance per second across one
		// physics step.
		Status.Speed = (transform.position - LastPosition).magnitude / Time.deltaTime;
		LastPosition = transform.position;
	}

	/**************************************************************************/

	private void GetInputs () {
		// While the battery is dead or the craft is docked, ControlInputs keep their last values.
		if (PowerMgmt.BatteryLife > 0.0f && Instruments.TogDocked == false) {	// Battery not dead
			if (Instruments.TogSticks == false) {
				// Stick, keyboard and mouse axes are summed, so values can exceed 1. For example,
				// full stick plus a held key gives a yaw of 2.
				ControlInputs.Yaw = Input.GetAxis ("4 Axis") + Input.GetAxis("YawRL") + Input.GetAxis("Mouse X");
				ControlInputs.Pitch =  (Input.GetAxis ("5 Axis") + Input.GetAxis("PitchUD") + 
				                       Input.GetAxis("Mouse Y")*Instruments.InvertMe)*1.0f;
				ControlInputs.Roll = Input.GetAxis ("3 Axis") + Input.GetAxis("RollRL");
				ControlInputs.PortStb = Input.GetAxis ("X Axis") + Input.GetAxis("MoveRL");
				ControlInputs.ForeAft = (Input.GetAxis ("Y Axis") + Input.GetAxis("MoveFB")) * (-1.0f);
			}
			else if (Instruments.TogSticks == true) {
				ControlInputs.Yaw = Input.GetAxis ("X Axis") + Input.GetAxis("YawRL") + Input.GetAxis("Mouse X");
				ControlInputs.Pitch =  (Input.GetAxis ("Y Axis") + Input.GetAxis("PitchUD") + 
				                       Input.GetAxis("Mouse Y")*Instruments.InvertMe)*1.0f;
				ControlInputs.Roll = Input.GetAxis ("3 Axis") + Input.GetAxis("RollRL");
				ControlInputs.PortStb = Input.GetAxis ("4 Axis") + Input.GetAxis("MoveRL");
				// Here "5 Axis" is negated before the overall -1, so it adds to ForeAft with the
				// opposite sign from "Y Axis" in the default mapping.
				ControlInputs.ForeAft = (-Input.GetAxis ("5 Axis") + Input.GetAxis("MoveFB"))* (-1.0f);
			}
		}
	}

	/**************************************************************************/

	private void GetControls () {

		// Toggles use GetKeyUp so they fire once, on release.
		if ((Input.GetKeyUp (KeyCode.F2) || Input.GetKeyUp (KeyCode.Numlock))) {
			Objects.SwitchClick.Play ();
			Instruments.TogSticks = !Instruments.TogSticks;
			Debug.Log (hr + "GetKeyUp - F2:  Sticks Swaped!");
		}

		if (Input.GetKeyUp (KeyCode.H)) {
			Objects.SwitchClick.Play ();
			Instruments.TogHover = !Instruments.TogHover;
			// Set low power flight specs
			if (Instruments.TogHover == true) {
				Settings.FFactor = 0.125f;
				Settings.LFactor = 0.125f;
				GUI_Driver.Instance.SetMessage (GUI_Driver.MsgModes.Attention, ">>> Hover Mode Set <<<", 3.0f, 0);
			} else {
				Settings.FFactor = 1.0f;
				Settings.LFactor = 0.25f;
				GUI_Driver.Instance.SetMessage (GUI_Driver.MsgModes.Attention, "<<< Cruise Mode Set >>>", 3.0f, 0);
			}
			Debug.Log (hr + "GetKeyUp - H:  Hover Mode!");
		}

		if (Input.GetKeyUp (KeyCode.I)) {
			Objects.SwitchClick.Play ();
			if (Instruments.InvertMe > 0.0f) {
				Instruments.InvertMe = -1.0f;
				GUI_Driver.Instance.SetMessage (GUI_Driver.MsgModes.Attention, ">>> Pitch Controls Normalized <<<", 3.0f,0);
				Debug.Log (hr + "GetKeyUp - I:  Pitch Normalized!");
			} else {
				Instruments.InvertMe = 1.0f;
				GUI_Driver.Instance.SetMessage (GUI_Driver.MsgModes.Attention, "<<< Pitch Controls Inverted >>>", 3.0f,0);
				Debug.Log (hr + "GetKeyUp - I:  Pitch Invreted!");
			}
		}

		if (Input.GetKeyUp (KeyCode.X)) {
			Objects.SwitchClick.Play ();
			Instruments.TogDescend = !Instruments.TogDescend;
			// Turning descent off also clears TogAscend and returns to neutral buoyancy.
			if (Instruments.TogDescend == true) {
				Settings.Buoyancy = Settings.BuoyancyNeutral - 0.2f;
				Status.VSI = Settings.BuoyancyNeutral - Settings.Buoyancy;
				// The format string has positive, negative and zero sections, so zero is shown as
				// +0.00.
				GUI_Driver.Instance.SetMessage (GUI_Driver.MsgModes.Note, string.Format ("Max Descent Initiated - Ballast {0:+0.00;-0.00;+0.00}", Status.VSI),3.0f,0);
				Debug.Log (hr + "GetKeyUp - X:  Max Descent Initiated");
			} else {
				Instruments.TogAscend = false;
				Instruments.TogDescend = false;
				Settings.Buoyancy = Settings.BuoyancyNeutral;
				Status.VSI = Settings.BuoyancyNeutral - Settings.Buoyancy;
				GUI_Driver.Instance.SetMessage (GUI_Driver.MsgModes.Note, string.Format ("Max Descent Halted - Ballast {0:+0.00;-0.00;+0.00}",Status.VSI),3.0f,0);
				Debug.Log (hr + "GetKeyUp - X:  Max Descent Halted!");
			}
		}

		if (Input.GetKeyUp (KeyCode.Z)) {
			Objects.SwitchClick.Play ();
			Instruments.TogAscend = !Instruments.TogAscend;
			// Ascent adds 0.2 to neutral buoyancy, so VSI becomes -0.20.
			if (Instruments.TogAscend == true) {
				Settings.Buoyancy = Settings.BuoyancyNeutral + 0.2f;
				Status.VSI = Settings.BuoyancyNeutral - Settings.Buoyancy;
				GUI_Driver.Instance.SetMessage (GUI_Driver.MsgModes.Note, string.Format ("Max Ascent Initiated - Ballast {0:+0.00;-0.00;+0.00}", Status.VSI),3.0f,0);
				Debug.Log (hr + "GetKeyUp - Z:  Max Ascent Initiated");
			} else {
				Instruments.TogAscend = false;
				Instruments.TogDescend = false;
				Settings.Buoyancy = Settings.BuoyancyNeutral;
				Status.VSI = Settings.BuoyancyNeutral - Settings.Buoyancy;
				GUI_Driver.Instance.SetMessage (GUI_Driver.MsgModes.Note, string.Format ("Max Ascent Halted - Ballast {0:+0.00;-0.00;+0.00}",Status.VSI),3.0f,0);
				Debug.Log (hr + "GetKeyUp - Z:  Max Ascent Halted!");
			}
		}

		if ((Input.GetKeyUp (KeyCode.M) || Input.GetButtonUp ("Button 0")) || Input.GetMouseButtonUp (2)) {
			Objects.SwitchClick.Play();
			Instruments.TogSONAR = !Instruments.TogSONAR;
			if (Instruments.TogSONAR == true) {
				Messages.MsgTemp = "ON";
			} else {
				Messages.MsgTemp = "OFF";
			}
			GUI_Driver.Instance.SetMessage (GUI_Driver.MsgModes.Attention, "Sonar: " + Messages.MsgTemp, 3.0f,0);
			// Sonar visibility is only pushed when a RadarSystem exists.
			if (RadarSystem.Instance) {
				RadarSystem.Instance.Show = Instruments.TogSONAR;
			}
			Debug.Log (hr + "GetKeyUp - M:  Sonar!");
		}

		if ((Input.GetKeyUp (KeyCode.C) || Input.GetButtonUp ("Button 2")) || Input.GetMouseButtonUp (1)) {
			Objects.SwitchClick.Play ();
			TurnCamerasOff ();
			// Cameras are advanced by incrementing the index. With two cameras the sequence is -1,
			// 0, 1, then 2, which is out of range and falls to the off branch, resetting to -1.
			Status.CurrentCamera++;
			if (Status.CurrentCamera >= 0 && Status.CurrentCamera < Cameras.Length) {
				Cameras [Status.CurrentCamera].Camera.SetActive (true);
				Status.CurrentCameraText = Cameras [Status.CurrentCamera].Title;
				// MsgColors[0] tints the indicator when a camera is on, and MsgColors[1] when
				// cameras are off.
				GUI_Driver.Instance.GuiObjects.GUI_IN5.GetComponent<GUIText>().color = GUI_Driver.Instance.MsgColors[0];
				GUI_Driver.Instance.SetMessage (GUI_Driver.MsgModes.Note, "'" + Status.CurrentCameraText + "' Camera Activated", 3.0f,0);
				GUI_Driver.Instance.GuiObjects.GUI_CAM.GetComponent<GUIText>().text = string.Format ("{0} CAM", Status.CurrentCameraText);
			} else {
				Status.CurrentCamera = -1;
				Status.CurrentCameraText = "OFF";
				GUI_Driver.Instance.GuiObjects.GUI_IN5.GetComponent<GUIText>().color = GUI_Driver.Instance.MsgColors[1];
				GUI_Driver.Instance.GuiObjects.GUI_IN5.GetComponent<GUIText>().text = "CAM: OFF";
				GUI_Driver.Instance.SetMessage (GUI_Driver.MsgModes.Attention, "Camera Deactivated", 3.0f,0);
				GUI_Driver.Instance.GuiObjects.GUI_CAM.GetComponent<GUIText>().text = GUI_Driver.Instance.GuiObjects.GUI_IN5.GetComponent<GUIText>().text;
			}
			GUI_Driver.Instance.GuiObjects.GUI_IN5.GetComponent<GUIText>().text = ("CAM: " + Status.CurrentCameraText);
			Debug.Log (hr + "GetKeyUp - C:  Cam Cycle!");
		}

		if ((Input.GetKeyUp (KeyCode.L) || Input.GetButtonUp ("Button 3"))) {
			Objects.SwitchClick.Play ();
			Instruments.TogLights = !Instruments.TogLights;
			if (Instruments.TogLights == true) {
				Messages.MsgTemp = "ON";
				Objects.Lighting.SetActive (true);
			} else {
				Messages.MsgTemp = "OFF";
				Objects.Lighting.SetActive (false);
			}
			GUI_Driver.Instance.SetMessage (GUI_Driver.MsgModes.Attention, "Lights: " + Messages.MsgTemp, 3.0f,0);
			Debug.Log (hr + "GetKeyUp - C:  Lights!");
		}

		// GetKey fires every frame the key is held, but DockingControl(false) does nothing once
		// the craft is no longer latched.
		if ((Input.GetKey (KeyCode.U))) {
			DockingControl (false, null);
		}

		if ((Input.GetKeyUp (KeyCode.Minus) || Input.GetKeyUp (KeyCode.KeypadMinus) 
			|| Input.GetButtonUp ("Button 4"))) {
			Objects.SwitchClick.Play ();
			// Minus adds lift, so VSI goes negative. One press gives -0.0025, which is displayed
			// as -0.00.
			Settings.Buoyancy += Settings.BuoyancyShift;
			Status.VSI = Settings.BuoyancyNeutral - Settings.Buoyancy;
			GUI_Driver.Instance.SetMessage (GUI_Driver.MsgModes.Note, string.Format ("Ballast Decreased {0:+0.00;-0.00;+0.00}", Status.VSI), 3.0f,0);
			Debug.Log (hr + "GetKeyUp - Minus:  Ballast Decreased!");
		}

		if ((Input.GetKeyUp (KeyCode.Plus) || Input.GetKeyUp (KeyCode.Equals) || Input.GetKeyUp (KeyCode.KeypadPlus) 
			|| Input.GetButtonUp ("Button 5"))) {
			Objects.SwitchClick.Play ();
			Settings.Buoyancy -= Settings.BuoyancyShift;
			Status.VSI = Settings.BuoyancyNeutral - Settings.Buoyancy;
			GUI_Driver.Instance.SetMessage (GUI_Driver.MsgModes.Note, string.Format ("Ballast Increased {0:+0.00;-0.00;+0.00}", Status.VSI), 3.0f,0);
			Debug.Log (hr + "GetKeyUp - Plus:  Ballast Increased!");
		}

		// The scroll wheel triggers on every frame its axis is nonzero, not once per notch.
		if ((Input.GetKeyUp (KeyCode.Comma) || Input.GetButtonUp ("Button 6") || Input.GetAxis ("Mouse ScrollWheel") > 0) ) {
			if (Instruments.TogSONAR) {Objects.SwitchClick.Play ();}
			Settings.SonarRange += 1.0f;
			Debug.Log (hr + "GetKeyUp - Comma:  Range Increased!");
		}

		if ((Input.GetKeyUp (KeyCode.Period) || Input.GetButtonUp ("Button 7") || Input.GetAxis ("Mouse ScrollWheel") < 0) ) {
			if (Instruments.TogSONAR) {Objects.SwitchClick.Play ();}
			Settings.SonarRange -= 1.0f;
			Debug.Log (hr + "GetKeyUp - Period:  Range Decreased!");
		}

		// The range is clamped to the radar's scale limits only when a RadarSystem exists;
		// otherwise it is unbounded.
		if (RadarSystem.Instance) {
			Settings.SonarRange = Mathf.Clamp(Settings.SonarRange, RadarSystem.Instance.ScaleMinimum, 
			                                 RadarSystem.Instance.ScaleMaximum);
			RadarSystem.Instance.Scale = Settings.SonarRange;
			RadarSystem.Instance.ScaleIndicator = Settings.SonarRange;
		}

		// Holding B for more than 3 seconds drops the ballast, and releasing it earlier cancels.
		// After a drop, TogBallast is false, so this whole block, including the cancel message, is
		// skipped.
		if (Instruments.TogBallast) {
			if (Input.GetKey (KeyCode.B)) {
				if (!Objects.BallastWarn.isPlaying) {Objects.BallastWarn.Play();}
				Status.BallastTimer += Time.deltaTime;
				if (Status.BallastTimer > 3.0f) {
					ReleaseBalast();
					Status.BallastTimer = 0.0f;
					GUI_Driver.Instance.SetMessage (GUI_Driver.MsgModes.Attention, "<<< BALLAST RELEASED >>>", 3.0f,0);
					Debug.Log (hr + "GetKeyUp - B:  <<< BALLAST RELEASED >>>");
				} else {
					GUI_Driver.Instance.SetMessage (GUI_Driver.MsgModes.Warning, ">>> RELEASING BALLAST <<<", 3.0f,0);
					Debug.Log (hr + "GetKeyUp - B:  >>> RELEASING BALLAST <<<");
				}
			}
			if (Input.GetKeyUp (KeyCode.B)) {
				Objects.BallastWarn.Stop();
				Status.BallastTimer = 0.0f;
				GUI_Driver.Instance.SetMessage (GUI_Driver.MsgModes.Caution, "<<< RELEASE CANCELED >>>", 3.0f,0);
				Debug.Log (hr + "GetKeyUp - B:  <<< RELEASE CANCELED >>>");
			}
		}

		// Depth divided by 10. For example, y = -25 gives 2.5.
		Status.HullPressure = Mathf.Abs(transform.position.y)/10.0f;
	}
	/************************************************************************/

	private void ReleaseBalast () {
		Instruments.TogBallast = false;
		if (!Objects.BallastRelease.isPlaying) {Objects.BallastRelease.Play();}
		// Collects every FixedJoint on this object. A breakForce of 0 makes each joint break under
		// any load, so the attached ballast bodies fall away.
		Objects.Ballasts = GetComponents<FixedJoint> ();	// Drop Ballasts
		foreach (FixedJoint F in Objects.Ballasts) {
			F.breakForce = 0.0f;
		}
	}

	/************************************************************************/

	public void DockingControl (bool IsDocked, GameObject Station) {
		if (IsDocked) {
			// The docking sound only plays when no port is latched yet.
			if (!Objects.Docking.isPlaying && !Objects.DockingPort) {Objects.Docking.Play();}
			Objects.DockingPort = Station;	// Latch to station
			// The station must carry a Docking component, since its StationName is read just
			// below.
			Objects.StationControl = Objects.DockingPort.GetComponent<Docking>();	// Set control reference
			// Freezing all constraints holds the craft in place, and neutral buoyancy keeps it
			// from being pushed once it is freed.
			DSRV_RB.constraints = RigidbodyConstraints.FreezeAll;	// Put DSRV in stasis
			NeutralizeBuoyancy();
			Instruments.TogDocked = true;
			GUI_Driver.Instance.SetMessage (GUI_Driver.MsgModes.Note, string.Format ("Docked at '{0}'",Objects.StationControl.StationName), 3.0f,0);
		} else {
			// Undocking only runs when both the port and its controller are set, so repeated calls
			// are ignored.
			if (Objects.StationControl && Objects.DockingPort) {
				if (!Objects.Undocking.isPlaying) {Objects.Undocking.Play();}
				Objects.StationControl.Undock();	// Undock safely
				GUI_Driver.Instance.SetMessage (GUI_Driver.MsgModes.Note, string.Format ("Undocking from '{0}'",Objects.StationControl.StationName), 3.0f,0);
				// Spring DSRV from station
				DSRV_RB.constraints = RigidbodyConstraints.None;
				// A small upward push separates the craft from the station. After 2.5 s it is
				// removed through Invoke, which looks up the method by its name string.
				Settings.Buoyancy = Settings.BuoyancyNeutral + 0.1f;	// Apply minor push buoyancy
				Invoke ("NeutralizeBuoyancy",2.5f);
				Objects.StationControl=null;	// Clear control reference
				Objects.DockingPort = null;
				Instruments.TogDocked = false;
			}
		}
	}

	/// <summary>
	/// Restores neutral lift and zeroes VSI. It runs on docking and 2.5 s after undocking.
	/// </summary>
	private void NeutralizeBuoyancy () {
		Objects.SwitchClick.Play();
		Settings.Buoyancy = Settings.BuoyancyNeutral;
		Status.VSI = Settings.BuoyancyNeutral - Settings.Buoyancy;
		GUI_Driver.Instance.SetMessage (GUI_Driver.MsgModes.Note, "Ballast Neutralized", 3.0f,0);
		Debug.Log (hr + "GetKeyUp - Plus:  Ballast Neutralized!");
	}

}
