/*
 * Drives the submersible through simulated input and checks the controller's state, HUD text and
 * motion. Each test builds on SceneTest and uses it the same way. It sets axes and holds keys
 * through EngineHost, steps frames with Run or time with Seconds, and presses keys with Tap. It
 * reads results back through Dsrv, Vehicle, Message, Text and Hud. Axis values stay set between
 * steps, so a test zeroes the axes it used before starting its next phase.
 */
using UnityEngine;
using Xunit;

public class VehicleTests : SceneTest
{
    [Fact]
    public void AxesSteerTheVehicleAndF2SwapsTheSticks()
    {
        // MoveFB at -1 reads back as ForeAft +1, so the forward/back axis is negated on the way
        // in. Sixty frames of that, plus half yaw, must carry the vehicle past z = 1 and turn it
        // between 5 and 90 degrees.
        EngineHost.SetAxis("MoveFB", -1);
        EngineHost.SetAxis("YawRL", 0.5f);
        Run(60);
        Assert.Equal((1f, 0.5f), (Dsrv.ControlInputs.ForeAft, Dsrv.ControlInputs.Yaw));
        Assert.True(Vehicle.position.z > 1f);
        Assert.InRange(Vehicle.eulerAngles.y, 5f, 90f);

        EngineHost.SetAxis("MoveFB", 0);
        EngineHost.SetAxis("YawRL", 0);
        // With the main axes zeroed, the joystick X Axis feeds PortStb and 5 Axis feeds Pitch,
        // while Yaw stays 0. This is the baseline before the sticks are swapped.
        EngineHost.SetAxis("X Axis", 1);
        EngineHost.SetAxis("5 Axis", 1);
        Run(1);
        Assert.Equal((0f, 1f, 1f), (Dsrv.ControlInputs.Yaw, Dsrv.ControlInputs.PortStb, Dsrv.ControlInputs.Pitch));
        // F2 sets TogSticks. One frame later the same two joystick axes land on Yaw and ForeAft
        // instead, and PortStb and Pitch drop to 0.
        Tap("F2");
        Assert.True(Dsrv.Instruments.TogSticks);
        Run(1);
        Assert.Equal((1f, 0f, 1f, 0f), (Dsrv.ControlInputs.Yaw, Dsrv.ControlInputs.PortStb, Dsrv.ControlInputs.ForeAft, Dsrv.ControlInputs.Pitch));
    }

    [Fact]
    public void DescentAscentAndTrimSetBuoyancyAndTheBallastReadout()
    {
        // X starts maximum descent: buoyancy drops 0.2 below neutral. The BAL readout and the
        // message show the ballast offset with the opposite sign, +0.20.
        float neutral = Dsrv.Settings.BuoyancyNeutral;
        Tap("X");
        Assert.Equal(neutral - 0.2f, Dsrv.Settings.Buoyancy, 5);
        Assert.Equal("BAL: +0.20", Text("GUI_IN4"));
        Assert.Equal("Max Descent Initiated - Ballast +0.20", Message);
        Run(60);
        Assert.True(Vehicle.position.y < -20.3f);

        // Z while descending jumps straight to +0.2 over neutral (ascent). A second Z halts the
        // ascent, returning exactly to neutral and clearing both the ascend and descend toggles.
        Tap("Z");
        Assert.Equal(neutral + 0.2f, Dsrv.Settings.Buoyancy, 5);
        Assert.Equal("BAL: -0.20", Text("GUI_IN4"));
        Tap("Z");
        Assert.Equal((neutral, false, false), (Dsrv.Settings.Buoyancy, Dsrv.Instruments.TogAscend, Dsrv.Instruments.TogDescend));
        Assert.Equal("Max Ascent Halted - Ballast +0.00", Message);

        // Minus, Plus, KeypadMinus and Button 4 are the fine ballast trims. The end state sits
        // 0.005 above neutral, which the message rounds to two decimals as Decreased -0.01, again
        // with the sign opposite to the buoyancy change.
        Tap("Minus");
        Assert.Equal("BAL: +0.00", Text("GUI_IN4"));
        Tap("Plus");
        Assert.Equal("Ballast Increased +0.00", Message);
        Tap("KeypadMinus");
        Tap("Button 4");
        Assert.Equal(neutral + 0.005f, Dsrv.Settings.Buoyancy, 5);
        Assert.Equal("Ballast Decreased -0.01", Message);
    }

    [Fact]
    public void HoldingBOverThreeSecondsReleasesTheBallastLettingGoEarlierCancels()
    {
        // Two seconds of holding B only raises the warning. The tap counts as letting go, which
        // cancels the release, zeroes BallastTimer and leaves both FixedJoints attached.
        EngineHost.Hold("B");
        Seconds(2);
        Assert.Equal(">>> RELEASING BALLAST <<<", Message);
        Tap("B");
        Assert.Equal("<<< RELEASE CANCELED >>>", Message);
        Assert.Equal(0f, Dsrv.Status.BallastTimer);
        Assert.Equal(2, Dsrv.GetComponents<FixedJoint>().Length);

        // Held past three seconds, the release completes: both joints are removed, TogBallast
        // clears and buoyancy becomes neutral + 1. That is enough for a climb of over 0.5 units in
        // 30 frames.
        EngineHost.Hold("B");
        Seconds(3.1f);
        Assert.False(Dsrv.Instruments.TogBallast);
        Assert.Empty(Dsrv.GetComponents<FixedJoint>());
        Assert.Equal("<<< BALLAST RELEASED >>>", Message);
        Assert.Equal(Dsrv.Settings.BuoyancyNeutral + 1f, Dsrv.Settings.Buoyancy);
        float y = Vehicle.position.y;
        Run(30);
        Assert.True(Vehicle.position.y > y + 0.5f);
    }

    [Fact]
    public void HSwitchesHoverAndCruiseIInvertsPitch()
    {
        // H alternates modes: the first press sets hover factors 0.125/0.125, and the second
        // restores the cruise factors 1 and 0.25.
        Tap("H");
        Assert.Equal((0.125f, 0.125f), (Dsrv.Settings.FFactor, Dsrv.Settings.LFactor));
        Assert.Equal(">>> Hover Mode Set <<<", Message);
        Tap("H");
        Assert.Equal((1f, 0.25f), (Dsrv.Settings.FFactor, Dsrv.Settings.LFactor));

        EngineHost.SetAxis("Mouse Y", 1);
        Run(1);
        Assert.Equal(-1f, Dsrv.ControlInputs.Pitch);
        Tap("I");
        Assert.Equal("<<< Pitch Controls Inverted >>>", Message);
        Run(1);
        Assert.Equal(1f, Dsrv.ControlInputs.Pitch);
        Tap("I");
        Assert.Equal(-1f, Dsrv.Instruments.InvertMe);
    }

    [Fact]
    public void SonarTogglesTheRadarAndItsRangeStaysWithinTheRadarLimits()
    {
        // The radar is shown at scene start, so M hides it and blanks GUI_RNG. Button 0 is a
        // second sonar toggle that restores range 4.
        var display = GameObject.Find("Radar Display");
        Tap("M");
        Assert.False(RadarSystem.Instance.Show);
        Assert.False(display.activeSelf);
        Assert.Equal(("SNR: OFF", ""), (Text("GUI_IN3"), Text("GUI_RNG")));
        Tap("Button 0");
        Assert.True(display.activeSelf);
        Assert.Equal(("SNR: ON", "4 x :RNG"), (Text("GUI_IN3"), Text("GUI_RNG")));

        // From range 4, eight Comma presses stop at 10 rather than 12, and twelve Period presses
        // stop at 1. SonarRange is therefore kept within 1–10, with the radar Scale and
        // ScaleIndicator following it.
        for (int i = 0; i < 8; i++) Tap("Comma");
        Assert.Equal((10f, 10f), (Dsrv.Settings.SonarRange, RadarSystem.Instance.Scale));
        Assert.Equal("10 x :RNG", Text("GUI_RNG"));
        for (int i = 0; i < 12; i++) Tap("Period");
        Assert.Equal((1f, 1f), (Dsrv.Settings.SonarRange, RadarSystem.Instance.ScaleIndicator));
    }

    [Fact]
    public void LightsToggleAndCamerasCycleThenGoOff()
    {
        // Lights are on at scene start, so the first L turns them off and reports it in both the
        // HUD and the message.
        Tap("L");
        Assert.False(Dsrv.Objects.Lighting.activeSelf);
        Assert.Equal(("LTS: OFF", "Lights: OFF"), (Text("GUI_IN2"), Message));
        Tap("L");
        Assert.True(Dsrv.Objects.Lighting.activeSelf);

        // From no camera, C activates Cameras[0] (Fore) and Mouse1 steps to the next (Belly). C
        // again turns every camera off, leaving CurrentCamera at -1.
        Tap("C");
        Assert.True(Dsrv.Cameras[0].Camera.activeSelf);
        Assert.Equal(("CAM: Fore", "Fore CAM", "'Fore' Camera Activated"), (Text("GUI_IN5"), Text("GUI_CAM"), Message));
        Tap("Mouse1");
        Assert.Equal((false, true), (Dsrv.Cameras[0].Camera.activeSelf, Dsrv.Cameras[1].Camera.activeSelf));
        Assert.Equal("CAM: Belly", Text("GUI_IN5"));
        Tap("C");
        Assert.False(Dsrv.Cameras[1].Camera.activeSelf);
        Assert.Equal((-1, "CAM: OFF", "CAM: OFF", "Camera Deactivated"), (Dsrv.Status.CurrentCamera, Text("GUI_IN5"), Text("GUI_CAM"), Message));
    }

    [Fact]
    public void BatteryDrainsByUseWarnsOnceAtEachLevelAndADeadBatterySurfaces()
    {
        // One frame at full MoveRL adds 0.004 to TotalDrain, and the same amount comes off
        // BatteryLife.
        float before = Dsrv.PowerMgmt.BatteryLife;
        EngineHost.SetAxis("MoveRL", 1);
        Run(1);
        Assert.Equal(0.004f, Dsrv.PowerMgmt.TotalDrain, 5);
        Assert.Equal(before - 0.004f, Dsrv.PowerMgmt.BatteryLife, 4);

        // Just above 30, one frame of drain crosses the 30% threshold: BatteryMode becomes Caution
        // and GUI_IN1 turns yellow. Setting 10 then triggers the 10% warning.
        Dsrv.PowerMgmt.BatteryLife = 30.001f;
        Run(1);
        Assert.Equal(DSRV_Controller.BatteryModes.Caution, Dsrv.PowerMgmt.BatteryMode);
        Assert.Equal(">>> 30% Batterey Remaining <<<", Message);
        Assert.Equal(Color.yellow, Hud("GUI_IN1").color);
        Dsrv.PowerMgmt.BatteryLife = 10f;
        Run(1);
        Assert.Equal(">>> 10% Batterey Remaining <<<", Message);
        // Going back up to 20 produces no new warning, so the lights message stays: each level
        // warns only once.
        Tap("L");
        Dsrv.PowerMgmt.BatteryLife = 20f;
        Run(1);
        Assert.Equal("Lights: OFF", Message);

        // An empty battery forces surfacing. Lights, sonar and ballast toggles clear, the radar
        // hides, and axis input is ignored, so Yaw and ForeAft stay 0. The vehicle still rises
        // above -19 within a second, and the heading reads 000°.
        Dsrv.PowerMgmt.BatteryLife = 0f;
        Run(1);
        Assert.Equal("<<< BATTERY DRAINED - EMERGENCY SURFACE >>>", Message);
        Assert.Equal((false, false, false), (Dsrv.Instruments.TogLights, Dsrv.Instruments.TogSONAR, Dsrv.Instruments.TogBallast));
        Assert.False(RadarSystem.Instance.Show);
        EngineHost.SetAxis("MoveFB", 1);
        EngineHost.SetAxis("YawRL", 1);
        Seconds(1);
        Assert.True(Vehicle.position.y > -19f);
        Assert.Equal((0f, 0f), (Dsrv.ControlInputs.Yaw, Dsrv.ControlInputs.ForeAft));
        Assert.StartsWith("000°", Text("GUI_HDG"));
    }

    [Fact]
    public void DockingLatchesAndRechargesUndockingPushesOffThenNeutralizes()
    {
        // At y = -24 the vehicle is inside Station Alpha's dock; docking freezes every rigidbody
        // axis.
        Dsrv.PowerMgmt.BatteryLife = 50f;
        Vehicle.position = new Vector3(0, -24, 0);
        Run(1);
        Assert.True(Dsrv.Instruments.TogDocked);
        Assert.Equal(RigidbodyConstraints.FreezeAll, Dsrv.DSRV_RB.constraints);
        Assert.Equal("Docked at 'Station Alpha'", Message);
        // Ten docked frames gain 10 × (0.01 − 0.003) = 0.07, the charge rate less the drain. From
        // about 50 this shows as 50.1% with the charging tag.
        float charge = Dsrv.PowerMgmt.BatteryLife;
        Run(10);
        Assert.Equal(charge + 10 * (0.01f - 0.003f), Dsrv.PowerMgmt.BatteryLife, 3);
        Assert.Equal("BAT: 50.1% »CHARG«", Text("GUI_IN1"));

        // Holding U undocks and sets buoyancy 0.1 over neutral to push off. By 2.4 s the vehicle
        // is above -23.5 without re-docking, and by 2.6 s the ballast is neutralized again.
        HoldFor("U", 1);
        Assert.Equal("Undocking from 'Station Alpha'", Message);
        Assert.False(Dsrv.Instruments.TogDocked);
        Assert.Equal(Dsrv.Settings.BuoyancyNeutral + 0.1f, Dsrv.Settings.Buoyancy, 5);
        Seconds(2.4f);
        Assert.True(Vehicle.position.y > -23.5f);
        Assert.False(Dsrv.Instruments.TogDocked);
        Seconds(0.2f);
        Assert.Equal(Dsrv.Settings.BuoyancyNeutral, Dsrv.Settings.Buoyancy);
        Assert.Equal("Ballast Neutralized", Message);
    }

    [Fact]
    public void ADrainedBatteryRechargesWhileDocked()
    {
        // Docking is still detected at zero charge, and charging starts from 0, staying under 1%
        // after ten frames.
        Dsrv.PowerMgmt.BatteryLife = 0f;
        Vehicle.position = new Vector3(0, -24, 0);
        Run(10);
        Assert.Equal((true, "Docked at 'Station Alpha'"), (Dsrv.Instruments.TogDocked, Message));
        Assert.InRange(Dsrv.PowerMgmt.BatteryLife, 0.01f, 1f);
    }

    [Fact]
    public void FinsFollowTheControlInputs()
    {
        // The hull is turned 90 degrees to show fin angles are local. A keel fin added at identity
        // local rotation must keep local yaw 0.
        var port = Find<Transform>("Fin Port");
        var starboard = Find<Transform>("Fin Starboard");
        Vehicle.rotation = Quaternion.Euler(0, 90, 0);
        var keel = new GameObject("Fin Keel").AddComponent<FinController>().transform;
        keel.parent = Vehicle;
        keel.localRotation = Quaternion.identity;
        Run(1);
        Assert.Equal(0f, keel.localEulerAngles.y, 1);
        // Full roll tilts the port fin between 20 and 90 degrees and the starboard fin to the
        // mirrored 270–340. Full yaw then swings the port fin's local y by 20–90.
        EngineHost.SetAxis("RollRL", 1);
        Run(30);
        Assert.InRange(port.localEulerAngles.x, 20f, 90f);
        Assert.InRange(starboard.localEulerAngles.x, 270f, 340f);

        EngineHost.SetAxis("RollRL", 0);
        EngineHost.SetAxis("YawRL", 1);
        Run(30);
        Assert.InRange(port.localEulerAngles.y, 20f, 90f);
    }
}
