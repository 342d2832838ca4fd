/*
 * Runs the DSRV Main scene frame by frame and checks the heads-up display. It covers the text
 * readouts, the message line and its fade, the key toggles, the rotating gauges, depth lighting,
 * the volume keys and the joystick readout. Each test sets the vehicle or feeds inputs through the
 * engine host, runs frames, then reads the GUIText objects or the recorded draw calls.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HudTests : SceneTest
{
    [Fact]
    public void ReadoutsFollowTheVehicleAndTheWorld()
    {
        Run(1);
        Assert.Matches("^000° @ 0\\.\\d KPH$", Text("GUI_HDG"));
        // On the same scale as the RulesTests position check, x of 111.321/5 reads as E 01.00° and
        // z of minus twice that reads as S 02.00°.
        Vehicle.position = new Vector3(111.321f / 5f, -50f, -111.321f / 2.5f);
        Vehicle.rotation = Quaternion.Euler(0, 90, 0);
        NTPManager.Instance.AddNTP("Beacon", Vehicle.position + new Vector3(0, 0, 30), "Test");
        Run(2);
        var terrain = Terrain.activeTerrain;
        // ALT is the vehicle's y minus the terrain surface sampled under it, in feet; DPT is the
        // negated y, so y = -50 gives 50 m in feet.
        float ground = terrain.transform.position.y + terrain.SampleHeight(Vehicle.position);
        Assert.Equal(string.Format("DPT: {0:0.0}'", 50 * Helper.FeetPerMeter), Text("GUI_ALT"));
        Assert.Equal(string.Format("ALT: {0:0.0}'", (Vehicle.position.y - ground) * Helper.FeetPerMeter), Text("GUI_HAT"));
        Assert.StartsWith("090° @ ", Text("GUI_HDG"));
        Assert.Equal("POS: S 02.00° / E 01.00°", Text("GUI_POS"));
        Assert.Equal("ATM: 5.0", Text("GUI_ATM"));
        Assert.Equal(string.Format("CUR: {0:000}° {1:0.0} KPH", Currents.Instance.DisplayHeading, Currents.Instance.Force), Text("GUI_CUR"));
        Assert.Equal("NTP 1: Beacon » 30 M", Text("GUI_NTP"));
        Assert.Equal(Color.white, Hud("GUI_SCR").color);

        // A second waypoint 10000 units away takes over the readout as NTP 2, and its range
        // switches to kilometres with one decimal.
        NTPManager.Instance.AddNTP("Far", Vehicle.position + new Vector3(0, 0, 10000), "Test");
        ScoreBoard.Instance.AddScore("Test", 0, -1);
        Seconds(2);
        // About 124 frames have run (1 at setup, then 1, 2 and 120), or 2.07 s, so the clock shows
        // two whole seconds.
        Assert.Equal("00:00:02 :CLK", Text("GUI_TMR"));
        Assert.Equal("NTP 2: Far » 10.0 KM", Text("GUI_NTP"));
        Assert.Equal(Color.red, Hud("GUI_SCR").color);
    }

    [Fact]
    public void TheNtpReportsBearingAndElevationFromTheVehicle()
    {
        Assert.Equal(("", 0f), (NTPManager.Instance.Ident, NTPManager.Instance.Range));
        Vehicle.rotation = Quaternion.Euler(0, 90, 0);
        NTPManager.Instance.AddNTP("Ahead Left Above", Vehicle.position + new Vector3(10, 10, 10), "Test");
        Run(1);
        // The vehicle faces +x (bearing 90) and the target's flat offset (10, 10) bears 45, so the
        // target is 45° to the left; elevation is atan(10/√200) ≈ 35.26 and range is √300 ≈ 17.32.
        Assert.Equal(-45f, NTPManager.Instance.RelativeBearing, 2);
        Assert.Equal(35.26f, NTPManager.Instance.Elevation, 2);
        Assert.Equal(17.32f, NTPManager.Instance.Range, 2);
    }

    [Fact]
    public void AMessageFadesInItsLastSecondAndClears()
    {
        Gui.SetMessage(GUI_Driver.MsgModes.Warning, "Test", 2f, 0);
        Seconds(1.5f);
        Assert.Equal("Test", Message);
        // At 1.5 s into a 2 s message the line is halfway through its last second, so alpha is
        // near 0.5; a warning keeps red at 1.
        Assert.InRange(Hud("GUI_HLP").color.a, 0.4f, 0.6f);
        Assert.Equal(1f, Hud("GUI_HLP").color.r);
        Seconds(0.6f);
        Assert.Equal("", Message);
    }

    [Fact]
    public void F1TogglesHelpF4TogglesTheHudRReloadsTheScene()
    {
        Assert.Equal(">>> Teathers Released - Clear to Dive <<<", Message);
        Assert.StartsWith("KEY COMMANDS", Text("GUI_KBD"));
        Tap("F1");
        Run(1);
        Assert.Equal("", Text("GUI_KBD"));
        Tap("F1");
        Assert.StartsWith("KEY COMMANDS", Text("GUI_KBD"));

        var hud = GameObject.Find("GUI_HUD");
        Tap("F4");
        // F4 deactivates the HUD parent, so its readouts drop out of the active objects.
        Assert.False(hud.activeSelf);
        Assert.DoesNotContain(EngineHost.Active<GUIText>(), t => t.name == "GUI_ALT");
        Tap("F4");
        Assert.True(hud.activeSelf);

        var before = Dsrv;
        Vehicle.position = new Vector3(50, -80, 0);
        Tap("R");
        Run(1);
        // R reloads the scene: the controller is a new instance, the vehicle is back at (0, -20,
        // 0), and the level clock restarts, so one frame reads 1/60 s.
        Assert.NotSame(before, Dsrv);
        Assert.Equal(new Vector3(0, -20, 0), Vehicle.position);
        Assert.Equal(1 / 60f, Time.timeSinceLevelLoad, 4);
        Run(1);
        Assert.Matches("^000° @ 0\\.\\d KPH$", Text("GUI_HDG"));
    }

    [Fact]
    public void GaugesMoveWithTheVehicle()
    {
        var att = Find<RotatableGuiItem>("ATT");
        var vsi = Find<RotatableGuiItem>("VSI");
        var ntp = Find<RotatableGuiItem>("NTP");
        Vehicle.rotation = Quaternion.Euler(-9, 0, 30);
        Dsrv.DSRV_RB.constraints = RigidbodyConstraints.FreezeAll;
        NTPManager.Instance.AddNTP("Right", Vehicle.position + new Vector3(10, 0, 0), "Test");
        Tap("X");
        Run(5);
        Assert.Equal(-30f, att.angle, 2);
        Assert.Equal(new Vector2(0, -6), att.relativePosition);
        Assert.Equal(new Vector2(0, 6), vsi.relativePosition);
        Assert.Equal(6f, ntp.relativePosition.x, 2);
        // After 65 frames in all, the attitude dial sits at y -36 and the other two gauges at 66.
        Run(60);
        Assert.Equal(-36f, att.relativePosition.y, 2);
        Assert.Equal(new Vector2(0, 66), vsi.relativePosition);
        Assert.Equal(66f, ntp.relativePosition.x, 2);
        // On the 1280 × 720 screen, the 128 × 64 dial centred at (640, 360) with a y offset of -36
        // starts at x 640 - 64 = 576 and y 360 - 32 - 36 = 292.
        Assert.Contains(EngineHost.Draws, d => d.StartsWith("DrawTexture ATT (x:576.0, y:292.0, w:128.0, h:64.0) turned -30.0"));
    }

    [Fact]
    public void DepthLightingDimsWithDepthAndItsKeysStayWithinLimits()
    {
        var lighting = Find<DepthLighting>("Sun");
        Vehicle.position = new Vector3(0, -500, 0);
        Run(1);
        Assert.Equal(0.5f, lighting.MainLight.intensity, 2);

        HoldFor("F10", 3);
        Assert.Equal(1300f, lighting.LightDepth);
        Assert.Equal("Depth Lighting: 1300m", Message);
        HoldFor("F9", 15);
        // Fifteen frames of F9 end at the lower limit of 0, and 120 frames of F12 end at the upper
        // limit of 2.
        Assert.Equal(0f, lighting.LightDepth);
        HoldFor("F12", 120);
        Assert.Equal(2f, lighting.LightScale);
        Assert.Equal("Lighting Scale: 2.00m", Message);
        EngineHost.Hold("F11");
        Run(1);
        // One frame of F11 steps the scale down by 0.01.
        Assert.Equal(1.99f, lighting.LightScale, 4);
    }

    [Fact]
    public void VolumeKeysChangeMuteAndSaveTheVolumeAndTheMusicKeyToggles()
    {
        HoldFor("PageDown", 10);
        Assert.Equal(0.95f, AudioListener.volume, 4);
        Assert.Equal("Volume Decreased!", Message);
        Assert.True(PlayerPrefs.HasKey("MasterVolume"));

        Tap("V");
        Assert.Equal((0f, "All Sounds Disabled!"), (AudioListener.volume, Message));
        Tap("V");
        Assert.Equal(0.95f, AudioListener.volume, 4);
        HoldFor("PageUp", 20);
        // Twenty frames of PageUp from 0.95 stop at the cap of 1.
        Assert.Equal(1f, AudioListener.volume);

        var music = GameObject.Find("Music").GetComponent<AudioSource>();
        Tap("N");
        Assert.Equal((0f, "Music Disabled!"), (music.volume, Message));
        Tap("N");
        Assert.Equal(1f, music.volume);

        PlayerPrefs.SetFloat("MasterVolume", 0.4f);
        Tap("R");
        Run(1);
        // The saved volume of 0.4 is read back when the scene reloads.
        Assert.Equal(0.4f, AudioListener.volume);
        Assert.True(Logged("MasterVolume Loaded @ 0.4"));
    }

    [Fact]
    public void JoystickControllerShowsTheLastAxisAndButton()
    {
        EngineHost.SetAxis("Y Axis", 0.5f);
        EngineHost.SetAxis("X Axis", 0.05f);
        EngineHost.Hold("Button 3");
        Run(1);
        EngineHost.SetAxis("Y Axis", 0);
        EngineHost.Release("Button 3");
        Run(1);
        // Each TextArea record is its rect in parentheses, a space, then the text; cutting past
        // the ')' and the space leaves only the text.
        var shown = EngineHost.Draws.Where(d => d.StartsWith("TextArea")).Select(d => d.Substring(d.IndexOf(')') + 2)).ToArray();
        // The small X axis value is not reported, and the Y axis and the button stay shown after
        // they return to rest.
        Assert.Equal(new[] { "Current Button : Button 3", "Current Axis : Y Axis", "Axis Value : 0.5" }, shown);
    }
}
