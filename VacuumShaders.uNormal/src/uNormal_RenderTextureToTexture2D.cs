/*
 * Extension method that copies a RenderTexture's pixels into a Texture2D, creating or resizing the
 * destination to match.
 */
using UnityEngine;

namespace VacuumShaders.uNormal
{
    public static class uNormal_RenderTextureToTexture2D
    {
        //Converts RenderTexture into Texture2D
        public static void ToTexture2D(this RenderTexture renderTexture, ref Texture2D texture2D)
        {
            if (renderTexture == null) return;

            RenderTexture _activeRenderTexture = RenderTexture.active;
            // ReadPixels reads from the active render target, so the source must be made active
            // first.
            RenderTexture.active = renderTexture;

            //texture2D doesn't exist
            if (texture2D == null)
            {
                texture2D = new Texture2D(renderTexture.width, renderTexture.height);
                texture2D.wrapMode = renderTexture.wrapMode;
                texture2D.name = renderTexture.name;
            }
            //texture2D has different dimensions from renderTexture  
            else if(texture2D.width != renderTexture.width || texture2D.height != renderTexture.height)
            {
                // The existing object is kept but re-created as ARGB32 with mipmaps at the new
                // size.
                texture2D.Resize(renderTexture.width, renderTexture.height, TextureFormat.ARGB32, true);
            }

            texture2D.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
            // Apply uploads the pixels read from the GPU into the texture's GPU copy.
            texture2D.Apply();

            // In play mode the earlier target is restored. Otherwise the active target is cleared.
            RenderTexture.active = Application.isPlaying ? _activeRenderTexture : null;
        }
    }
}
