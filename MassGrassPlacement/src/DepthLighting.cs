/*
 * Darkens and tints the scene with the controller's depth. Each frame it turns the controller's y
 * position into a 0–1 light level, sets the main light's intensity from it, and samples a colour
 * ramp texture for a target fog colour. The fog colour eases toward that sample and is then copied
 * to the light colour, the ambient light and every listed camera's background. Function keys
 * adjust the depth range and light scale while held.
 */
using UnityEngine;

public class DepthLighting : MonoBehaviour
{
    public Light MainLight;
    public float LightLevel;
    public Texture2D DepthMap;

    public float XP;
    public int PX;
    public int PY = 8;

    public Color FogColor;
    public float CR, CG, CB;

    public float LightDepth = 1000;

    [Range(0, 2)]
    public float LightScale = 1f;
    public Camera[] Cameras;

    float BaseFog;

    // Use this for initialization
    void Start()
    {
        BaseFog = RenderSettings.fogDensity;
    }
    
    // Update is called once per frame
    void Update()
    {
        if (DSRV_Controller.Instance)
        {
            UpdateLevels();

            // With LightDepth 1000, y = -250 gives 0.75; at -1000 or deeper the level clamps to 0,
            // and above zero it clamps to 1.
            LightLevel = (LightDepth + DSRV_Controller.Instance.transform.position.y) / LightDepth;
            LightLevel = Mathf.Clamp(LightLevel, 0, 1f);

            MainLight.intensity = LightLevel * LightScale;

            // Brighter levels sample further along the ramp's width, up to its last column, always
            // on row PY.
            XP = (DepthMap.width - 1) * LightLevel;
            PX = (int)XP;

            // GetPixel needs DepthMap to be imported as readable.
            CR = DepthMap.GetPixel(PX, PY).r;
            CG = DepthMap.GetPixel(PX, PY).g;
            CB = DepthMap.GetPixel(PX, PY).b;

            FogColor = new Color(CR, CG, CB) * LightLevel;

            // Using Time.deltaTime as the blend factor closes about 1/60 of the remaining gap each
            // frame at 60 fps, so the fog colour trails depth changes.
            RenderSettings.fogColor = Color.Lerp(RenderSettings.fogColor, FogColor, Time.deltaTime);
            MainLight.color = RenderSettings.fogColor;
            RenderSettings.ambientLight = RenderSettings.fogColor;

            foreach (Camera cam in Cameras)
                cam.backgroundColor = RenderSettings.fogColor;
        }
    }

    private static string hr = "\n";
    void UpdateLevels()
    {
        // GetKey is true on every frame the key is held, so each change repeats per frame: holding
        // F9 at 60 fps lowers LightDepth by 6000 m a second until the clamp.
        if (Input.GetKey(KeyCode.F9))
        {
            LightDepth -= 100f;
            LightDepth = Mathf.Clamp(LightDepth, 0, 20000f);
            GUI_Driver.Instance.SetMessage(GUI_Driver.MsgModes.Note, string.Format("Depth Lighting: {0:0}m", LightDepth), 3.0f);
            Debug.Log(hr + "GetKey - F9:  Depth Lighting Decreased!");
        }
        if (Input.GetKey(KeyCode.F10))
        {
            LightDepth += 100f;
            LightDepth = Mathf.Clamp(LightDepth, 0, 20000f);
            GUI_Driver.Instance.SetMessage(GUI_Driver.MsgModes.Note, string.Format("Depth Lighting: {0:0}m", LightDepth), 3.0f);
            Debug.Log(hr + "GetKey - F10:  Depth Lighting Increased!");
        }
        if (Input.GetKey(KeyCode.F11))
        {
            LightScale -= 0.01f;
            LightScale = Mathf.Clamp(LightScale, 0, 2f);
            GUI_Driver.Instance.SetMessage(GUI_Driver.MsgModes.Note, string.Format("Lighting Scale: {0:0.00}m", LightScale), 3.0f);
            Debug.Log(hr + "GetKey - F11:  Lighting Scale Decreased!");
        }
        if (Input.GetKey(KeyCode.F12))
        {
            LightScale += 0.01f;
            LightScale = Mathf.Clamp(LightScale, 0, 2f);
            GUI_Driver.Instance.SetMessage(GUI_Driver.MsgModes.Note, string.Format("Lighting Scale: {0:0.00}m", LightScale), 3.0f);
            Debug.Log(hr + "GetKey - F12:  Lighting Scale Increased!");
        }
    }
}
