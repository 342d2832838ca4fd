/*
 * Polls joystick axes and buttons each frame and shows the latest active ones on screen. Update
 * writes the shared fields and OnGUI only reads them; nothing clears them, so released inputs stay
 * shown.
 */
using UnityEngine;

public class JoystickController : MonoBehaviour {
    string currentButton;
    string currentAxis;
    float axisInput;
    /// <summary>
    /// Readings of magnitude 0.1 or less are ignored; -0.3 is recorded, 0.1 is not.
    /// </summary>
    float DeadZone = 0.1f;
    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {
        getAxis();
        getButton();
    }

    /// <summary>
    /// Each hit overwrites the last, so with X and Y both active, Y is reported.
    /// </summary>
    void getAxis() {
        if (Input.GetAxisRaw("X Axis") > DeadZone || Input.GetAxisRaw("X Axis") < -1 * DeadZone) {
            currentAxis = "X Axis";
            axisInput = Input.GetAxisRaw("X Axis");
        }
        if (Input.GetAxisRaw("Y Axis") > DeadZone || Input.GetAxisRaw("Y Axis") < -1 * DeadZone) {
            currentAxis = "Y Axis";
            axisInput = Input.GetAxisRaw("Y Axis");
        }
        if (Input.GetAxisRaw("3 Axis") > DeadZone || Input.GetAxisRaw("3 Axis") < -1 * DeadZone) {
            currentAxis = "3 Axis";
            axisInput = Input.GetAxisRaw("3 Axis");
        }
        if (Input.GetAxisRaw("4 Axis") > DeadZone || Input.GetAxisRaw("4 Axis") < -1 * DeadZone) {
            currentAxis = "4 Axis";
            axisInput = Input.GetAxisRaw("4 Axis");
        }
        if (Input.GetAxisRaw("5 Axis") > DeadZone || Input.GetAxisRaw("5 Axis") < -1 * DeadZone) {
            currentAxis = "5 Axis";
            axisInput = Input.GetAxisRaw("5 Axis");
        }
    }

    /// <summary>
    /// Same order: holding Button 0 and Button 3 reports Button 3; before any press currentButton
    /// is null and prints empty.
    /// </summary>
    void getButton() {
        if (Input.GetButton("Button 0")) {
            currentButton = "Button 0";
        }
        if (Input.GetButton("Button 1")) {
            currentButton = "Button 1";
        }
        if (Input.GetButton("Button 2")) {
            currentButton = "Button 2";
        }
        if (Input.GetButton("Button 3")) {
            currentButton = "Button 3";
        }
        if (Input.GetButton("Button 4")) {
            currentButton = "Button 4";
        }
        if (Input.GetButton("Button 5")) {
            currentButton = "Button 5";
        }
        if (Input.GetButton("Button 6")) {
            currentButton = "Button 6";
        }
        if (Input.GetButton("Button 7")) {
            currentButton = "Button 7";
        }
    }

    void OnGUI() {
        // Boxes start at center minus 300, minus 100 and plus 100, forming a 600-pixel row centred
        // on screen, e.g. x = 340, 540, 740 at width 1280.
        float buffer = Screen.width / 2f;
        GUI.TextArea(new Rect(buffer - 300, 100, 200, 25), "Current Button : " + currentButton);
        GUI.TextArea(new Rect(buffer - 100, 100, 200, 25), "Current Axis : " + currentAxis);
        GUI.TextArea(new Rect(buffer + 100, 100, 200, 25), "Axis Value : " + axisInput);
    }
}
