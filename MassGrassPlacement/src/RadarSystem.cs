using UnityEngine;

/// <summary>
/// The sonar display: its child objects are shown while Show is set. DSRV_Controller sets Show and
/// the range Scale, clamped to ScaleMinimum..ScaleMaximum.
/// </summary>
public class RadarSystem : MonoBehaviour
{
    public static RadarSystem Instance;

    public bool Show = true;
    public float Scale = 4f;
    public float ScaleIndicator = 4f;
    public float ScaleMinimum = 1f;
    public float ScaleMaximum = 10f;

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        foreach (Transform display in transform)
        {
            if (display.gameObject.activeSelf != Show)
                display.gameObject.SetActive(Show);
        }
    }
}
