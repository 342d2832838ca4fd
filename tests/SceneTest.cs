/*
 * Gives every scene test a fresh engine host with the scene registered and built, plus helpers
 * that advance frames, tap or hold inputs and read HUD text by field name. Dispose fails the test
 * if any script threw during it.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Each test starts from the "DSRV Main" scene, built by the game's start, after one frame.</summary>
public abstract class SceneTest : IDisposable
{
    protected SceneTest()
    {
        EngineHost.Reset();
        DsrvMainScene.Register();
        DsrvMainScene.Build();
        EngineHost.Frame();
    }

    // A script that throws is logged and the frame goes on, as in the engine; no test may leave one.
    public void Dispose() => Assert.DoesNotContain(EngineHost.Logs, line => line.Contains("Exception in "));

    protected static DSRV_Controller Dsrv => DSRV_Controller.Instance;
    protected static Transform Vehicle => DSRV_Controller.Instance.transform;
    protected static GUI_Driver Gui => GUI_Driver.Instance;

    protected static void Run(int frames) => EngineHost.Frames(frames);
    /// <summary>
    /// Rounds up to whole frames at 60 per second: 1.5 s runs 90 frames and 2 s runs 120.
    /// </summary>
    protected static void Seconds(float seconds) => EngineHost.Frames((int)Math.Ceiling(seconds * 60));
    /// <summary>
    /// A tap is a release followed by one frame, which is what GetKeyUp and GetButtonUp see.
    /// </summary>
    protected static void Tap(string input) { EngineHost.Release(input); EngineHost.Frame(); }
    protected static void HoldFor(string input, int frames) { EngineHost.Hold(input); Run(frames); EngineHost.Release(input); }

    /// <summary>
    /// Finds the GuiObjects field with exactly this name; an unknown name gives a null field and a
    /// NullReferenceException.
    /// </summary>
    protected static GUIText Hud(string name) =>
        ((GameObject)typeof(GUI_Driver.GuiObject).GetField(name).GetValue(Gui.GuiObjects)).GetComponent<GUIText>();
    protected static string Text(string name) => Hud(name).text;
    protected static string Message => Text("GUI_HLP");

    protected static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    protected static object Call(object target, string name, params object[] args) =>
        target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);

    protected static T Find<T>(string objectName) where T : Component => GameObject.Find(objectName).GetComponent<T>();
    protected static bool Logged(string text) => EngineHost.Logs.Any(line => line.Contains(text));
}
