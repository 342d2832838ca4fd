/*
 * Each frame, reads the texture and ViewCAM's pixel sizes, then stretches this object's GUITexture
 * over the camera's full pixel area, centred on the object, and enables it.
 */
using UnityEngine;
public class GUITextureFill : MonoBehaviour
{
    private GUITexture myGUITexture;
    public Camera ViewCAM;
    
    public float textureHeight;
    public float textureWidth;
    
    public float screenHeight;
    public float screenWidth;
    
    public float screenAspectRatio;
    public float textureAspectRatio;
    
    public float scaledHeight;
    public float scaledWidth;
    
    void Awake()
    {
        // Cached once here; Update writes the inset and enabled flag through this reference.
        myGUITexture = gameObject.GetComponent( "GUITexture" ) as GUITexture;
    }
    
    void Update()
    {
        textureHeight = GetComponent<GUITexture>().texture.height;
        textureWidth = GetComponent<GUITexture>().texture.width;
        textureAspectRatio = textureWidth / textureHeight;
        screenHeight = ViewCAM.pixelHeight;
        screenWidth = ViewCAM.pixelWidth;
        screenAspectRatio = screenWidth / screenHeight;
        scaledHeight = screenHeight;
        scaledWidth = screenWidth;
        float halfScreenHeight = screenHeight/2;
        float halfScreenWidth = screenWidth/2;
        // The negative half-size offset centres the rect; a 1920x1080 view gives (-960, -540,
        // 1920, 1080).
        myGUITexture.pixelInset = new Rect( -halfScreenWidth, -halfScreenHeight, screenWidth , screenHeight);
        myGUITexture.enabled = true;
    }
}
