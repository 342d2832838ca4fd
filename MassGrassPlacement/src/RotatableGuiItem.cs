using UnityEngine;

/// <summary>
/// A HUD gauge: draws its texture relativePosition pixels from the screen's centre, turned by angle
/// degrees about its own centre. DSRV_HUD moves and turns it.
/// </summary>
public class RotatableGuiItem : MonoBehaviour
{
    public Texture2D texture;
    public float angle;
    public Vector2 relativePosition;

    void OnGUI()
    {
        Vector2 pivot = new Vector2(Screen.width / 2f + relativePosition.x, Screen.height / 2f + relativePosition.y);
        Rect area = new Rect(pivot.x - texture.width / 2f, pivot.y - texture.height / 2f, texture.width, texture.height);

        GUIUtility.RotateAroundPivot(angle, pivot);
        GUI.DrawTexture(area, texture);
        GUIUtility.RotateAroundPivot(-angle, pivot);
    }
}
